/*
 * Stands in as the context helper when none is set: IsNull is true, TotalMessagesCount stays 0,
 * SetHero does nothing, and ShowContextHelp only logs an error. One shared instance is exposed
 * through the static Instance.
 */
using Assets.Scripts.Events;
using Assets.Scripts.AssetManagement;
using UnityEngine;

namespace Assets.Scripts.Game
{
    using UnityEngine;

    public class EmptyContextHelper : IContextHelper
    {
        public EmptyContextHelper() { }

        private static EmptyContextHelper _instance = new EmptyContextHelper();
        public static EmptyContextHelper Instance { get { return _instance; } }

        public bool IsNull { get { return true; } }

        public int TotalMessagesCount { get; private set; }

        public void SetHero(string heroName) { }

        public void ShowContextHelp(ContextHelpType type, ContextHelpMessageType messageType, CustomObject additionalData) 
        {
            Debug.LogError("context not set");
        }
    }
}
