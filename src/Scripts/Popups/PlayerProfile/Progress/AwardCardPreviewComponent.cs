/*
 * Shows a card preview: the given card is reparented under a holder and the preview is shown, and
 * a click on it hides the preview and destroys everything the holder contains.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Popups.PlayerProfile.Progress
{
    public class AwardCardPreviewComponent : MonoBehaviour, IPointerClickHandler
    {

        [SerializeField]
        private Transform _cardParent;

        public void ShowCardPreview(Transform canvasCard)
        {
            gameObject.SetActive(true);
            canvasCard.transform.SetParent(_cardParent, false);
            canvasCard.transform.localScale = Vector3.one;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            gameObject.SetActive(false);
            ClearChilds(_cardParent);
        }

        public static void ClearChilds(Transform transform)
        {
            // Unity's Destroy only takes effect at the end of the frame, so the children can be
            // looped over while they are being removed.
            foreach (Transform ch in transform)
                Destroy(ch.gameObject);
        }
    }
}
