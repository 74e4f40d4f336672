/*
 * Reads the tutorial start-up step that lists UI parts to hide or show, then switches the running
 * game into tutorial mode. Init copies the hide and show name lists from JSON. Perfom matches each
 * name against a fixed set, calls the matching GameManager hide method and then sets
 * IsTutorialGame.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Log;
using P31RestKit;

namespace Assets.Scripts.Game.Data.Tutorials
{
    public class ScenarioInit : BaseResponse
    {
        private List<string> _hideElementsList = new List<string>();
        private List<string> _showElementsList = new List<string>();
        private Dictionary<string, CustomCall> _callList = new Dictionary<string, CustomCall>();

        private delegate void CustomCall();

        #region Implementation of IResponse

        public override IResponse Init(JSONObject json)
        {
            // Both lists are cleared first, so a second Init replaces the entries rather than
            // appending. The hide array is indexed without a HasField check, while the show array
            // is optional.
            _hideElementsList.Clear();
            for (var i = 0; i < json[TYPE_KEY_HIDE].Count; i++)
            {
                _hideElementsList.Add(json[TYPE_KEY_HIDE][i].str);
            }

            _showElementsList.Clear();
            if (json.HasField(TYPE_KEY_SHOW))
            {
                for (var i = 0; i < json[TYPE_KEY_SHOW].Count; i++)
                {
                    _showElementsList.Add(json[TYPE_KEY_SHOW][i].str);
                }
            }

            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            return this;
        }

        public void InitCalls()
        {
        }

        public override IResponse CreateInstance()
        {
            return new ScenarioInit();
        }

        public override void Perfom()
        {
            // Nothing is applied when no GameManager instance exists, including the tutorial flag.
            if (NoSingleton<GameManager>.HasInstance())
            {
                foreach (string element in _hideElementsList)
                {
                    var name = element;
                    // Names outside these cases are ignored, and history_button is recognised but
                    // triggers nothing.
                    switch (name)
                    {
                        case "energybar":
                            {
                                NoSingleton<GameManager>.Instance.HideEnergy();
                                break;
                            }
                        case "energyeffects":
                            {
                                NoSingleton<GameManager>.Instance.HideEnergyEffects();
                                break;
                            }
                        case "modules":
                            {
                                NoSingleton<GameManager>.Instance.HideModules();
                                break;
                            }
                        case "history_button":
                            {
                                break;
                            }
                    }
                }

                foreach (string element in _showElementsList)
                {
                    var name = element;
                    // hints is the only recognised show name, and it has no effect here.
                    switch (name)
                    {
                        case "hints":
                            {
                                break;
                            }
                    }
                }

                // The flag is set after all hide calls have run.
                NoSingleton<GameManager>.Instance.IsTutorialGame = true;
            }
        }

        #endregion
    }
}
