/*
 * LoadCards places the active children of CardsContent in a row and resets the target to the first
 * card. RunToItem only changes _targetIndex, and Update eases the content toward that card every
 * frame while rescaling all cards. Both LoadCards and RunToItem count active children only, so
 * LoadCards must be rerun after cards are added or shown for the two indexes to agree.
 */
using UnityEngine;

namespace Assets.Scripts.MenuControllers.PlayMenu
{
    /// <summary>
    /// Horizontal carousel of canvas cards: the children of CardsContent stand in a row, the chosen
    /// one slides to the centre, and each card shrinks with its distance from the centre.
    /// </summary>
    public class CanvasHorizontalScrollController : MonoBehaviour
    {
        public RectTransform CardsContent;
        public float ItemSpacing = 300f;
        public float MaxScale = 1f;
        public float MinScale = 0.5f;
        public float ScrollSpeed = 10f;

        /// <summary>
        /// Index among active children only; it is the position a card got from LoadCards.
        /// </summary>
        private int _targetIndex;

        /// <summary>
        /// Lays the cards out in a row and centres the first one.
        /// </summary>
        public void LoadCards()
        {
            int index = 0;
            for (int i = 0; i < CardsContent.childCount; i++)
            {
                Transform card = CardsContent.GetChild(i);
                if (!card.gameObject.activeSelf)
                {
                    continue;
                }
                card.localPosition = new Vector3(index * ItemSpacing, card.localPosition.y, card.localPosition.z);
                index++;
            }
            _targetIndex = 0;
            // The content jumps to x 0 at once, so the first card is centred without sliding.
            CardsContent.anchoredPosition = new Vector2(0f, CardsContent.anchoredPosition.y);
            UpdateScales();
        }

        public void RunToItem(GameObject item)
        {
            int index = 0;
            for (int i = 0; i < CardsContent.childCount; i++)
            {
                Transform card = CardsContent.GetChild(i);
                if (!card.gameObject.activeSelf)
                {
                    continue;
                }
                if (card.gameObject == item)
                {
                    _targetIndex = index;
                    // An item that is inactive or not a child leaves the target unchanged.
                    return;
                }
                index++;
            }
        }

        private void Update()
        {
            if (CardsContent == null)
            {
                return;
            }
            // With ItemSpacing 300 and target index 2 the content goes to -600, bringing the card
            // at local x 600 to the centre.
            float target = -_targetIndex * ItemSpacing;
            Vector2 position = CardsContent.anchoredPosition;
            // Each frame covers a fraction of the remaining gap, clamped so a long frame cannot
            // overshoot; at 60 fps that is about 0.16 of it. Such easing never quite arrives,
            // hence the snap below half a unit.
            float x = Mathf.Lerp(position.x, target, Mathf.Clamp01(Time.deltaTime * ScrollSpeed));
            if (Mathf.Abs(target - x) < 0.5f)
            {
                x = target;
            }
            CardsContent.anchoredPosition = new Vector2(x, position.y);
            UpdateScales();
        }

        private void UpdateScales()
        {
            float offset = CardsContent.anchoredPosition.x;
            for (int i = 0; i < CardsContent.childCount; i++)
            {
                Transform card = CardsContent.GetChild(i);
                float distance = Mathf.Abs(card.localPosition.x + offset);
                // Distance 0 gives MaxScale, one spacing (300) gives 0.75, and two spacings or
                // more give MinScale, with the default scales.
                float scale = Mathf.Lerp(MaxScale, MinScale, Mathf.Clamp01(distance / (ItemSpacing * 2f)));
                card.localScale = new Vector3(scale, scale, 1f);
            }
        }
    }
}
