using UnityEngine;

namespace Player
{
    /// <summary>
    /// What the scenes and prefabs hold for their components beyond the wired objects (list entries, sizes,
    /// values set in the editor): the part of the scene and prefab files that the code needs.
    /// </summary>
    public static class Content
    {
        private static bool _registered;

        /// <summary>Battle (issue 8): the player option --simulator runs battles in the offline simulator.</summary>
        public static bool Simulator;

        public static void Register()
        {
            if (_registered)
            {
                return;
            }
            _registered = true;
            // Battle (issue 8): the game scene held GameManager.IsSimulator false (battles against the server).
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.GameManager), c => ((Assets.Scripts.Game.GameManager)c).IsSimulator = Simulator);
            // Battle (issue 8): each hero panel held its three module buttons (aimed by dragging: raycasts hit them).
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.PlayerInfoPanel), c =>
            {
                var modules = Children<Assets.Scripts.Game.GameAbility>(c, "Ability", 3);
                foreach (var module in modules)
                {
                    module.gameObject.AddComponent<BoxCollider>();
                }
                ((Assets.Scripts.Game.PlayerInfoPanel)c).Ability = modules;
            });
            // Battle (issue 8): a commander's emote menu is closed until the player opens it.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Emotes.VisualEmotesController), c => ((Assets.Scripts.Emotes.VisualEmotesController)c).Choices.SetActive(false));
            // Battle (issue 8): the prizes popup's visuals of a match result (shown one after another, hidden until then).
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.UserStateModification.UserStateModificationPopupController), c =>
            {
                foreach (string visual in new[] { "Victory", "Defeat", "Credits" })
                {
                    var child = new GameObject(visual);
                    child.transform.SetParent(c.transform, false);
                    child.SetActive(false);
                }
            });
            // Battle (issue 8): the history visualizer sat under an anchor of the game board, not under its own child.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.History.HistoryVisualizer), c => ((Assets.Scripts.Game.History.HistoryVisualizer)c).Anchor = new GameObject("HistoryAnchor").transform);
            // Matchmaking (issue 9): the duel popups' buttons (the invitation received, the challenge to a friend).
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.DuelInvitePopupController), c =>
            {
                ButtonTo(c, "AcceptButton", "Accept");
                ButtonTo(c, "DeclineButton", "Decline");
                ButtonTo(c, "BlockButton", "Block");
            });
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.Friends.DuelInviteController), c =>
            {
                ButtonTo(c, "ConfirmButton", "ConfirmClick");
                ButtonTo(c, "CancelButton", "CancelClick");
            });
            // Matchmaking (issue 9): the deck screens' play button carried its play-button state.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.UI.SceneContollers.Common.CommonDeckRelatedUi), c =>
            {
                var ui = (Assets.Scripts.UI.SceneContollers.Common.CommonDeckRelatedUi)c;
                if (ui.PlayButton2 != null && ui.PlayButton2.GetComponent<Assets.Scripts.UI.SceneContollers.ModeSelection.UiPlayButton>() == null)
                {
                    ui.PlayButton2.gameObject.AddComponent<Assets.Scripts.UI.SceneContollers.ModeSelection.UiPlayButton>();
                }
            });
        }

        /// <summary>Matchmaking (issue 9): a button that a prefab held, whose click the prefab bound to a method of the component.</summary>
        private static void ButtonTo(Component owner, string name, string method)
        {
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            child.AddComponent<UnityEngine.UI.Button>();
            child.AddComponent<PrefabClick>().Method = method;
        }

        /// <summary>
        /// Matchmaking (issue 9): the call that a prefab's button held in its onClick (a method of the popup's root, by
        /// name), kept by the prefab's copies.
        /// </summary>
        public sealed class PrefabClick : MonoBehaviour
        {
            public string Method = "";

            private void Awake()
            {
                GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => transform.parent.gameObject.SendMessage(Method));
            }
        }

        /// <summary>Battle (issue 8): list entries a scene or prefab held, as children of the component's object.</summary>
        private static T[] Children<T>(Component owner, string name, int count) where T : Component
        {
            var children = new T[count];
            for (int i = 0; i < count; i++)
            {
                var child = new GameObject(name + i);
                child.transform.SetParent(owner.transform, false);
                children[i] = child.AddComponent<T>();
            }
            return children;
        }
    }
}
