/*
 * Shows one player's weapon slot. It binds a Weapon and fills the stats panel, charge pips,
 * durability text and card art from it. Each frame it opens or closes a gate animation, depending
 * on whether its player is GameManager's current player. AddWeapon and UpdateWeaponState both
 * store the weapon and index, then refresh the display; AddWeapon also clears the open flag, so
 * the next turn replays the open animation.
 */
using System;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public class GameWeapon : BaseGameUnit
	{
	    public Animator WeaponGateAnimator;
		public GameObject Stats;
		public GameObject[] Charges;
		public Text Durability;
		public Image Texture;
        private bool _isOpened;
        private Vector3 _awakeTextureScale = Vector3.zero;
        /// <summary>
        /// Caches the texture's scale on first read, so later rescaling starts from that base
        /// instead of compounding.
        /// </summary>
        private Vector3 AwakeTextureScale
	    {
            get
            {
                if (Vector3.zero == _awakeTextureScale)
                {
                    _awakeTextureScale = Texture.transform.localScale;
                }
                return _awakeTextureScale;
            }
	    }

 	    private Weapon _weapon;
        public Weapon Weapon 
        {
            get { return _weapon; }
            set
            {
                _weapon = value;
            }
        }

        private void Start()
	    {
	    }

		// Update is called once per frame
		private void Update ()
		{
		    if (Weapon == null)
		    {
		        return;
		    }

		    // The flag limits each CrossFade to one call per turn change rather than one per
		    // frame.
		    if (PlayerIndex == NoSingleton<GameManager>.Instance.CurrentPlayerIndex)
		    {
                if (!_isOpened)
                {
                    print(_isOpened);
                    WeaponGateAnimator.CrossFade("GateAnimOpen", 0);
                    _isOpened = true;
                }
            }
            else if (_isOpened)
            {
                WeaponGateAnimator.CrossFade("GateAnimClose", 0);
                _isOpened = false;
            }
		}

        public void UpdateWeaponState(Weapon weapon, int index)
        {
            _weapon = weapon;
            PlayerIndex = index;
            UpdateWeaponStats();
        }

        private static ImageCache.TextureSetter _setter;

        private void UpdateWeaponStats()
	    {
            if(Weapon == null)
            {
                Stats.SetActive(false);
                return;
            }

            // The stats panel appears only when there are too few pips for the count: with 3 pips,
            // Count 5 shows it and Count 2 hides it.
            Stats.SetActive((Charges == null || Charges.Length < Weapon.Count));

	        if (Charges != null)
	        {
	            for (var i = 0; i < Charges.Length; i++)
	            {
	                // Pip i shows when i < Count, so Count 2 lights pips 0 and 1.
	                Charges[i].gameObject.SetActive(i < Weapon.Count);
	            }
	        }

	        Durability.text = Weapon.Count.ToString();
	        Id = _weapon.Id;
            
	        var sprite = SimpleSingleton<ImageCache>.Instance.TextureForKey(Weapon.Card.StringId.ToLower(), texture1 => {}, ImageCache.TextureType.Card);
	        Texture.sprite = sprite;

	        // A sprite whose width and height differ by under one pixel counts as square and gets
	        // a wider x scale; others keep the base scale.
	        if (Math.Abs(sprite.rect.width - sprite.rect.height) < 1)
	        {
	            Texture.rectTransform.localScale = new Vector3(1.3913f * AwakeTextureScale.x, 1* AwakeTextureScale.y, 1 * AwakeTextureScale.z);
            }
            else
            {
                Texture.rectTransform.localScale = new Vector3(1 * AwakeTextureScale.x, 1 * AwakeTextureScale.y, 1 * AwakeTextureScale.z);
            }
        }

	    public void AddWeapon(Weapon weapon, int index)
	    {
	        _weapon = weapon;
	        PlayerIndex = index;
	        _isOpened = false;
	        UpdateWeaponStats();
	    }

	    /// <summary>
	    /// Only "durability" maps to an object; any other id gives null.
	    /// </summary>
	    public GameObject GetTextWithId(string textId)
	    {
	        if (textId == "durability")
	            return Durability.gameObject;
	        return null;
	    }


	    public override bool IsUnit()
	    {
	        return true;
	    }
	}
}
