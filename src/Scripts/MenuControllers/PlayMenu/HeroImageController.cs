using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.MenuControllers.PlayMenu
{
    /// <summary>
    /// The large commander picture of a hero screen. Each faction's picture is a child of
    /// HeroesAnimator named after the lower-cased faction; the chosen one is shown, the others are
    /// hidden, and a change can be played as the animator's "Change" transition.
    /// </summary>
    public class HeroImageController : MonoBehaviour
    {
        private const string CHANGE_TRIGGER = "Change";

        public Animator HeroesAnimator;
        public Image HeroImage;

        private string _currentFaction;

        public string CurrentFaction
        {
            get { return _currentFaction; }
        }

        public void SetImage(string faction, bool animate)
        {
            if (string.IsNullOrEmpty(faction))
            {
                return;
            }
            string key = faction.ToLower();
            bool changed = key != _currentFaction;
            _currentFaction = key;
            HeroesAnimator.gameObject.SetActive(true);
            Transform heroes = HeroesAnimator.transform;
            for (int i = 0; i < heroes.childCount; i++)
            {
                Transform child = heroes.GetChild(i);
                child.gameObject.SetActive(child.name.ToLower() == key);
            }
            if (HeroImage != null)
            {
                HeroImage.sprite = Resources.Load<Sprite>("Heroes/" + key);
            }
            if (animate && changed)
            {
                HeroesAnimator.SetTrigger(CHANGE_TRIGGER);
            }
        }
    }
}
