/*
 * Shows the "CardPreviewPopup" popup with a large preview of either a game card or a hero skill.
 * Each ShowPopup overload asks the PopupsController to create the popup. In the creation callback
 * it loads a prefab from Resources, fills it with the data, parents it under the popup, scales and
 * places it in front, and moves its whole hierarchy to layer 10. The card overload also points the
 * popup's UiInfluence at the popup camera and passes its action binder to the card before the card
 * is set up. ContinueClick only removes the popup.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.PopupControllers;
using Assets.Scripts.Popups;
using Assets.Scripts.Popups.Inputs;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Game.PopupControllers
{
    public class DeckCardPreviewPopupController : Popup
    {
        [SerializeField]
        private DeckCardPreviewUiInfluence _uiInfluence;
        [SerializeField]
        private GameCardPreview CardPreview;

        public DeckCardPreviewUiInfluence UiInfluence
        {
            get { return _uiInfluence; }
        }

        private EventSystem _system;

        private Dictionary<int, bool> _buttonsClicked = new Dictionary<int, bool>();

        public void ContinueClick()
        {
            RemovePopup();
        }

        /// <summary>
        /// Builds a card preview inside a newly created popup: the card prefab is instantiated and
        /// configured in the callback, so nothing is built until the popup exists.
        /// </summary>
        public static void ShowPopup(Data.Card card)
        {
            UnitySingleton<PopupsController>.Instance.ShowPopup("CardPreviewPopup", (createdPopup) =>
            {
                var popup = createdPopup as DeckCardPreviewPopupController;
                var uiCardPreview = (Instantiate(Resources.Load("CardsAndUnits/CardPrefab")) as GameObject).GetComponent<GameCardPreview>();
                if (uiCardPreview != null)
                {
                    // The camera and action binder are handed over before ConvertToPreview and
                    // InitCard, so the card is initialised already bound to this popup's input
                    // handling.
                    popup.UiInfluence.Camera = popup.PopupsCamera;
                    uiCardPreview.SetActionBinder(popup.UiInfluence.ActionBinder);
                    uiCardPreview.ConvertToPreview();
                    uiCardPreview.InitCard(card);
                    uiCardPreview.gameObject.GetComponent<GameCompositeCard>().Card.ActiveEffect.ActivateFactionGlow(card.Faction);
                    // The parent is set first so the scale and position that follow are relative
                    // to the popup, not to the world.
                    uiCardPreview.transform.parent = popup.transform;
                    uiCardPreview.gameObject.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
                    // On normal screens the card is shifted 60 units right; on small screens it
                    // stays centred at x 0. A z of -100 puts it in front of the popup's own
                    // content.
                    uiCardPreview.gameObject.transform.localPosition = new Vector3((!Versions.IsSmallScreen) ? 60.0f : 0.0f, 0.0f, -100.0f);
                    uiCardPreview.gameObject.SetActive(true);
                    uiCardPreview.ShowBasicGlossary(false);
                    uiCardPreview.ShowBasicLore();
                    // Every child of the preview, including inactive ones, gets the same layer as
                    // the root.
                    SetLayerRecursively(uiCardPreview.gameObject, 10);
                }

            }, true, true, true);
        }

        public static void ShowPopup(Data.HeroSkill skill)
        {
            UnitySingleton<PopupsController>.Instance.ShowPopup("CardPreviewPopup", (createdPopup) =>
            {
                var popup = createdPopup as DeckCardPreviewPopupController;
                // The module prefab is doubled in size compared with the card preview (4 against 2
                // on x and y), while its z scale stays at 2.
                var moduleInfo = (Instantiate(Resources.Load("ModulesPrefab")) as GameObject).GetComponent<ModuleInfo>();
                if (moduleInfo != null)
                {
                    moduleInfo.UpdateModuleInfo(skill);
                    moduleInfo.transform.parent = popup.transform;
                    moduleInfo.gameObject.transform.localScale = new Vector3(4.0f, 4.0f, 2.0f);
                    moduleInfo.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
                    moduleInfo.gameObject.SetActive(true);
                    SetLayerRecursively(moduleInfo.gameObject, 10);
                }
            }, true, true, true);
        }

        /// <summary>
        /// GetComponentsInChildren with includeInactive true returns the root's own Transform and
        /// every descendant's, so a single loop relabels the whole hierarchy.
        /// </summary>
        public static void SetLayerRecursively(GameObject go, int layerNumber)
        {
            foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
            {
                trans.gameObject.layer = layerNumber;
            }
        }
    }
}
