using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
    /// <summary>
    /// Small-screen fusion (dispersion) controls: they are shown only while the deck builder is in
    /// the dispersion state, and their close button leaves that state the way the back button does.
    /// </summary>
    public class SmallScreenDispersionController : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _dispersionObjects;

        [SerializeField]
        private Button _closeButton;

        public void Init(IUserActionsBinder userActionsBinder)
        {
            userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_closeButton), CloseDispersion);
            Update();
        }

        private void CloseDispersion()
        {
            if (DeckManager.HasInstance() && DeckManager.Instance.CurrentState == DeckManager.DeckScreenStates.Dispersion)
            {
                DeckManager.Instance.BackAndCancelButtonClick();
            }
        }

        private void Update()
        {
            var shown = DeckManager.HasInstance() && DeckManager.Instance.CurrentState == DeckManager.DeckScreenStates.Dispersion;
            if (_dispersionObjects == null)
            {
                return;
            }

            foreach (var dispersionObject in _dispersionObjects)
            {
                if (dispersionObject != null && dispersionObject.activeSelf != shown)
                {
                    dispersionObject.SetActive(shown);
                }
            }
        }
    }
}
