using Assets.Scripts.Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Localization
{
    /// <summary>
    /// Fills the Text on the same object with the localized string of Key whenever the object is
    /// enabled or the key is changed. Code that writes the text itself removes this component.
    /// </summary>
    public class SetStringToTextComponent : MonoBehaviour
    {
        public string Key;

        private void OnEnable()
        {
            Apply();
        }

        public void ChangeKey(string key)
        {
            Key = key;
            Apply();
        }

        private void Apply()
        {
            var text = GetComponent<Text>();
            if (text == null || string.IsNullOrEmpty(Key))
            {
                return;
            }

            text.text = SimpleSingleton<Strings>.Instance.GetString(Key);
        }
    }
}
