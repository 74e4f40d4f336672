using System;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.MonoBehaviourSimulation;
using Assets.Scripts.Log;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Home
{
    /// <summary>
    /// Locks parts of the home screen while the tutorial asks for it: while GameConfig.BlockObjects
    /// is set the blocked selectables are not interactable and the blocked objects are hidden, and
    /// while BlockDeckBuilderButton is set the deck button is not interactable. Each frame the
    /// owner's callback may hand in new lists first.
    /// </summary>
    public class BlockedObjectsController : IUpdatable, IDisposable
    {
        private Selectable[] _blockedSelectables;
        private readonly Selectable _deckButtonSelectable;
        private GameObject[] _blockedObjects;
        private readonly Action _updateCallback;

        private bool _objectsBlocked;
        private bool _deckButtonBlocked;

        public BlockedObjectsController(Selectable[] blockedSelectables, Selectable deckButtonSelectable, GameObject[] blockedObjects, Action updateCallback)
        {
            _blockedSelectables = blockedSelectables ?? new Selectable[0];
            _deckButtonSelectable = deckButtonSelectable;
            _blockedObjects = blockedObjects ?? new GameObject[0];
            _updateCallback = updateCallback;

            UnitySingleton<MonoBehaviourMessagesManager>.Instance.Subscribe(this);
            // The callback is not run here: the owner gets this object only after the constructor.
            ApplyBlocking();
        }

        /// <summary>
        /// The old lists are unlocked before the new ones are locked, if locking is on.
        /// </summary>
        public void SetBlockedSelectables(Selectable[] blockedSelectables, GameObject[] blockedObjects)
        {
            var wasBlocked = _objectsBlocked;
            if (wasBlocked)
            {
                SetObjectsBlocked(false);
            }

            _blockedSelectables = blockedSelectables ?? new Selectable[0];
            _blockedObjects = blockedObjects ?? new GameObject[0];

            if (wasBlocked)
            {
                SetObjectsBlocked(true);
            }
        }

        public void UpdateT(float deltaTime)
        {
            if (_updateCallback != null)
            {
                _updateCallback();
            }

            ApplyBlocking();
        }

        private void ApplyBlocking()
        {
            var config = SimpleSingleton<GameConfig>.Instance;
            if (config.BlockObjects != _objectsBlocked)
            {
                SetObjectsBlocked(config.BlockObjects);
            }

            if (config.BlockDeckBuilderButton != _deckButtonBlocked)
            {
                _deckButtonBlocked = config.BlockDeckBuilderButton;
                if (_deckButtonSelectable != null)
                {
                    _deckButtonSelectable.interactable = !_deckButtonBlocked;
                }
            }
        }

        public void Dispose()
        {
            if (UnitySingleton<MonoBehaviourMessagesManager>.HasInstance())
            {
                UnitySingleton<MonoBehaviourMessagesManager>.Instance.Unsubscribe(this);
            }
        }

        private void SetObjectsBlocked(bool blocked)
        {
            _objectsBlocked = blocked;

            foreach (var selectable in _blockedSelectables)
            {
                if (selectable != null)
                {
                    selectable.interactable = !blocked;
                }
            }

            foreach (var blockedObject in _blockedObjects)
            {
                if (blockedObject != null)
                {
                    blockedObject.SetActive(!blocked);
                }
            }
        }
    }
}
