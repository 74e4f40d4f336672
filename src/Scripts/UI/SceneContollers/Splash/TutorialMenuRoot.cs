/*
 * Drives the tutorial menu from the user state. Finished steps are checked off, the next step is
 * enabled and highlighted, and pressing a step's button starts a tutorial search. Construction
 * subscribes to user-state, disconnect and socket-message events. It builds the buttons once the
 * main socket is connected and the user state is initialized, and later user-state updates rebuild
 * them. A search hides the menu until a failed response or a disconnect shows it again. After the
 * third step, key presses lead to the home scene.
 */
using Assets.Dependencies;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Helpers;
using Assets.Scripts.Localization;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.Core;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Assets.Scripts.UI.SceneContollers.Splash
{
    public class TutorialMenuRoot : BaseSceneRoot
    {
        [SerializeField]
        protected Button _TutorialButton1;
        [SerializeField]
        protected Button _TutorialButton2;
        [SerializeField]
        protected Button _TutorialButton3;
        [SerializeField]
        protected GameObject _TutorialCheck1;
        [SerializeField]
        protected GameObject _TutorialCheck2;
        [SerializeField]
        protected GameObject _TutorialCheck3;
        [SerializeField]
        protected GameObject[] _TutorialSelected1;
        [SerializeField]
        protected GameObject[] _TutorialSelected2;
        [SerializeField]
        protected GameObject[] _TutorialSelected3;
        [SerializeField]
        protected Text _CommisarText;
        [SerializeField]
        protected GameObject _tootorialRoot;

        /// <summary>
        /// Set when a search is sent, and blocks further searches until a failed search response or
        /// a disconnect clears it.
        /// </summary>
        private bool _isSearchBlocked;
        /// <summary>
        /// Holds actions that OnUpdate runs one per key press; it is filled only when tutorial_3 is
        /// complete.
        /// </summary>
        private Queue<Action> _onClickActionList = new Queue<Action>();

        /// <summary>
        /// Shows the objects in the chosen step's array and hides the objects in the other two
        /// arrays. A number outside 1 to 3, such as 0, matches no array, so every array is hidden.
        /// Activation runs before deactivation, so an object listed both in the chosen array and in
        /// another array ends up inactive.
        /// </summary>
        private void SetTutorialSelected(int num)
        {
            List<GameObject> gameObjectActiveList = new List<GameObject>();
            List<GameObject> gameObjectToNoActive = new List<GameObject>();
            GameObject[] gameObjectArray = null;

            switch (num)
            {
                case 1:
                    gameObjectArray = _TutorialSelected1;
                    break;
                case 2:
                    gameObjectArray = _TutorialSelected2;
                    break;
                case 3:
                    gameObjectArray = _TutorialSelected3;
                    break;
            }
            foreach (GameObject[] gameObjects in new GameObject[][]
            {
                _TutorialSelected1,
                _TutorialSelected2,
                _TutorialSelected3
            })
            {
                if (gameObjects == gameObjectArray)
                {
                    gameObjectActiveList.AddRange(gameObjects);
                }
                else
                {
                    gameObjectToNoActive.AddRange(gameObjects);
                }
            }
            foreach (GameObject gameObject in gameObjectActiveList)
            {
                gameObject.gameObject.SetActive(true);
            }
            foreach (GameObject go in gameObjectToNoActive)
            {
                go.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// With a connected main socket and initialized user state, this returns false without
        /// creating the menu in three cases: tutorial_4 is complete (the finished flag is also
        /// set), the finished flag is already set, or tutorial_1 is incomplete (its search is
        /// started directly). In every other case, including a disconnected socket, it instantiates
        /// the TutorialMenu resource and returns true.
        /// </summary>
        public static bool UpdateAndCreateTutorialIfNeeded()
        {
            Connector mainConnector = SimpleSingleton<ConnectorStorage>.Instance.GetMainConnector(ClientServerConst.MAIN_SOCKET_URL);
            if (mainConnector.IsConnected && GlobalRoot.Instance.EventsUserstateInitCounter.Count > 0)
            {
                var userstate = SimpleSingleton<GlobalManager>.Instance.GetRequest<UserState>();

                if (userstate.IsTutorialCompleted("tutorial_4"))
                {
                    UnitySingleton<MainMenuManager>.Instance.TutorialGamesFinished = true;
                    return false;
                }

                if (UnitySingleton<MainMenuManager>.Instance.TutorialGamesFinished)
                {
                    return false;
                }

                if (!userstate.IsTutorialCompleted("tutorial_1"))
                {
                    UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchTutorial("tutorial_1");
                    return false;
                }
            }

            Instantiate(Resources.Load("TutorialMenu"));
            return true;
        }

        /// <summary>
        /// Uses the same early exits as UpdateAndCreateTutorialIfNeeded. Here the tutorial_1 search
        /// goes through StartSearch, so the block flag applies to it.
        /// </summary>
        protected void InitButtonsState()
        {
            SetTutorialSelected(0);
            var userstate = SimpleSingleton<GlobalManager>.Instance.GetRequest<UserState>();

            if (userstate.IsTutorialCompleted("tutorial_4"))
            {
                UnitySingleton<MainMenuManager>.Instance.TutorialGamesFinished = true;
                return;
            }

            if (UnitySingleton<MainMenuManager>.Instance.TutorialGamesFinished)
            {
                return;
            }

            if (!userstate.IsTutorialCompleted("tutorial_1"))
            {
                StartSearch("tutorial_1");
                return;
            }

            // All buttons start out disabled; each completed step below disables its own button
            // and enables the next one.
            _TutorialButton1.interactable = false;
            _TutorialButton2.interactable = false;
            _TutorialButton3.interactable = false;

            // The three checks run in order, and each later one overwrites the text and the
            // selection, so the latest completed step wins. Example: with tutorial_1 and
            // tutorial_2 complete, only button 3 is interactable, step 3 is highlighted and the
            // tutorial_1_2 text is shown.
            if (userstate.IsTutorialCompleted("tutorial_1"))
            {
                _TutorialButton1.interactable = false;
                _TutorialButton2.interactable = true;
                SetTutorialSelected(2);

                // Crossfading with zero duration jumps straight to the Check state instead of
                // animating to it.
                _TutorialButton1.GetComponent<Animator>().CrossFade("Check", 0f);
                _CommisarText.text = SimpleSingleton<Strings>.Instance.GetString("tutorial_1_1");
                _tootorialRoot.SetActive(true);
                _TutorialCheck1.SetActive(true);
            }
            if (userstate.IsTutorialCompleted("tutorial_2"))
            {
                _TutorialButton2.interactable = false;
                _TutorialButton3.interactable = true;
                SetTutorialSelected(3);

                _TutorialButton2.GetComponent<Animator>().CrossFade("Check", 0f);
                _CommisarText.text = SimpleSingleton<Strings>.Instance.GetString("tutorial_1_2");
                _TutorialCheck2.SetActive(true);
            }
            if (userstate.IsTutorialCompleted("tutorial_3"))
            {
                _TutorialButton3.interactable = false;
                SetTutorialSelected(0);

                _TutorialButton3.GetComponent<Animator>().CrossFade("Check", 0f);
                _CommisarText.text = SimpleSingleton<Strings>.Instance.GetString("tutorial_1_3");
                _TutorialCheck3.SetActive(true);
            }
            // With every step done, the first key press shows the final message and the second
            // starts the move to the home scene.
            if (userstate.IsTutorialCompleted("tutorial_3"))
            {

                _onClickActionList.Enqueue(() =>
                {
                    _CommisarText.text = SimpleSingleton<Strings>.Instance.GetString("tutorial_1_4");
                });

                _onClickActionList.Enqueue(() =>
                {
                    // The helper object runs the coroutine, so deactivating this object in the
                    // coroutine's first step does not stop it.
                    UnitySingleton<HelperCoroutine>.Instance.StartCoroutine(TutorialEndFixLagsCoroutine());
                });
            }
        }

        /// <summary>
        /// Hides the menu and waits one frame. It then marks the tutorials finished, calls Perfom
        /// on the user state and sets the home scene as the next scene.
        /// </summary>
        private IEnumerator TutorialEndFixLagsCoroutine()
        {
            gameObject.SetActive(false);
            yield return null;
            UnitySingleton<MainMenuManager>.Instance.TutorialGamesFinished = true;
            SimpleSingleton<GlobalManager>.Instance.GetRequest<UserState>().Perfom();
            UnitySingleton<Engine.Scenes.SceneLoader>.Instance.SetNextScene("HomeScene");
        }

        /// <summary>
        /// If the socket is not connected or the user state is not initialized yet, the buttons
        /// stay unbuilt until a UserstateUpdated event reaches UpdateTutorial.
        /// </summary>
        protected override void OnConstruct()
        {
            _tootorialRoot.SetActive(false);
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.UserstateUpdated, UpdateTutorial);
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.MainSocketDisconnect, ClearFlags);
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.MainSocketMessageReceived, MessageReceived);

            Connector mainConnector = SimpleSingleton<ConnectorStorage>.Instance.GetMainConnector(ClientServerConst.MAIN_SOCKET_URL);
            if (mainConnector.IsConnected && GlobalRoot.Instance.EventsUserstateInitCounter.Count > 0)
            {
                InitButtonsState();
            }
        }

        private void StartSearch(string id)
        {
            if (_isSearchBlocked) return;
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchTutorial(id);
            _isSearchBlocked = true;
            gameObject.SetActive(false);
        }


        private void MessageReceived(CustomObject obj)
        {
            // Only a search response with a non-zero Rc unblocks searching and shows the menu
            // again. A zero Rc or any other message leaves the state unchanged.
            if (obj.GetValue<IResponse>() is SearchGameResponse &&
                obj.GetValue<SearchGameResponse>().Rc != 0)
            {
                _isSearchBlocked = false;
                gameObject.SetActive(true);
                Debug.LogError("is search blocked = false");
            }
        }

        private void ClearFlags(CustomObject obj)
        {
            gameObject.SetActive(true);
            _isSearchBlocked = false;
        }

        /// <summary>
        /// Rebuilds the buttons on each user-state update once the user state is initialized, until
        /// the tutorials are marked finished.
        /// </summary>
        private void UpdateTutorial(CustomObject obj)
        {
            if (GlobalRoot.Instance.EventsUserstateInitCounter.Count > 0
                && !UnitySingleton<MainMenuManager>.Instance.TutorialGamesFinished)
            {
                InitButtonsState();
            }
        }

        protected override void OnUpdate()
        {
            // Runs at most one queued action per frame, and only on a frame where a key is
            // pressed.
            if (Input.anyKeyDown && _onClickActionList.Count > 0)
            {
                var z = _onClickActionList.Dequeue();
                z();
            }
        }

        protected override void OnDestruct()
        {
            GlobalRoot.Instance.EventsManager.Unsubscribe(EventTypes.UserstateUpdated, UpdateTutorial);
            GlobalRoot.Instance.EventsManager.Unsubscribe(EventTypes.MainSocketDisconnect, ClearFlags);
            GlobalRoot.Instance.EventsManager.Unsubscribe(EventTypes.MainSocketMessageReceived, MessageReceived);
        }

        protected override void RegisterUiInfluences()
        {
            // Each button starts the search for its own step; while a search is pending, a press
            // does nothing.
            UserActionsBinder.OverrideUiInfluenceListener(
            new ButtonPressedUiInfluence(_TutorialButton1), () =>
            {
                StartSearch("tutorial_1");
            });
            UserActionsBinder.OverrideUiInfluenceListener(
            new ButtonPressedUiInfluence(_TutorialButton2), () =>
            {
                StartSearch("tutorial_2");
            });
            UserActionsBinder.OverrideUiInfluenceListener(
            new ButtonPressedUiInfluence(_TutorialButton3), () =>
            {
                StartSearch("tutorial_3");
            });
        }

        protected override void RegisterKeyActions() { }
    }
}
