/*
 * Scroll item that shows the player's booster count from the cached "userstate" request, refreshed
 * every frame. Clicking it with no boosters left sends the player to HomeScene with the shop set
 * to open.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.MenuControllers.PlayMenu;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class BoosterInScroll : CircleScrollControllerItem
    {
        public Text CountText;
        private Button _button;

        public void Update()
        {
            var userstate = (UserState) SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            CountText.text = userstate.BoostersCount + " " + LocalizationHelper.GetString("items", CaseTranslator.Case.AsIs);

            if (_button == null)
            {
                // Looked up on the first Update and reused after that.
                _button = GetComponent<Button>();
            }

            // Interactable only at zero boosters, the same case OnClick acts on.
            _button.interactable = userstate.BoostersCount == 0;
        }

        public override void IsSelected(bool value)
        {
        }

        public override void OnClick()
        {
            var userstate = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            if (userstate.BoostersCount == 0)
            {
                UnitySingleton<MainMenuManager>.Instance.AutoShowShop = true;
                UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
            }
        }
    }
}
