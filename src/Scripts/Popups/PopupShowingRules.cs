using System;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.MonoBehaviourSimulation;
using Assets.Scripts.Log;

namespace Assets.Scripts.Popups
{
    /// <summary>
    /// Popups that a screen opens by itself: each frame in which no popup is open, the first rule
    /// whose condition holds runs its action. Rules stay until Dispose, so a condition has to turn
    /// false once its popup has been shown.
    /// </summary>
    public class PopupShowingRules : IUpdatable, IDisposable
    {
        private readonly List<KeyValuePair<Func<bool>, Action>> _rules = new List<KeyValuePair<Func<bool>, Action>>();

        public PopupShowingRules()
        {
            UnitySingleton<MonoBehaviourMessagesManager>.Instance.Subscribe(this);
        }

        public void AddPopupShowingRule(Func<bool> condition, Action showPopup)
        {
            _rules.Add(new KeyValuePair<Func<bool>, Action>(condition, showPopup));
        }

        public void UpdateT(float deltaTime)
        {
            if (SimpleSingleton<PopupController>.Instance.Count > 0)
            {
                return;
            }

            foreach (var rule in _rules.ToArray())
            {
                if (rule.Key())
                {
                    rule.Value();
                    return;
                }
            }
        }

        public void Dispose()
        {
            if (UnitySingleton<MonoBehaviourMessagesManager>.HasInstance())
            {
                UnitySingleton<MonoBehaviourMessagesManager>.Instance.Unsubscribe(this);
            }
            _rules.Clear();
        }
    }
}
