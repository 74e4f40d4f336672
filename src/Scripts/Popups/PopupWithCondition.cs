/*
 * Immutable record of a popup name, a fade flag, a Func<bool> condition, an action that receives a
 * GameObject, and optional text that defaults to empty; the constructor sets every value once.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Popups
{
    public class PopupWithCondition
    {
        public PopupWithCondition(string name, bool fade, Action<GameObject> onOpenPopupAction, Func<bool> condition, string text = "")
        {
            PopupName = name;
            Fade = fade;
            OnOpenPopupAction = onOpenPopupAction;
            Condition = condition;
            Text = text;
        }

        public Func<bool> Condition { get; private set; }

        public Action<GameObject> OnOpenPopupAction { get; private set; }

        public string PopupName { get; private set; }

        public bool Fade { get; private set; }

        public string Text { get; private set; }
    }
}
