/*
 * Switches every renderer in EffectsImages between LockSprite and X1Sprite.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    using UnityEngine;

    public class LockSpriteSelector : MonoBehaviour
    {

        public SpriteRenderer[] EffectsImages;

        public Sprite LockSprite;
        public Sprite X1Sprite;

        // Use this for initialization
        void Start()
        {
        
    }
	
        // Update is called once per frame
        void Update()
        {
        
    }

        /// <summary>
        /// A true flag gives LockSprite and a false flag gives X1Sprite. An empty array changes
        /// nothing.
        /// </summary>
        public void IsLocked(bool flag)
        {

            foreach (var effectsImage in EffectsImages)
            {
                effectsImage.sprite = flag ? LockSprite : X1Sprite;
            }
        }
    }
}
