/*
 * Displays a hero unit inside the history view: assigning HeroUnit copies its id, damage and
 * health into the text fields, shows the firepower and psycharge badges only when those values are
 * positive, and loads the portrait.
 */
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Game.History
{
    using UnityEngine;

    public class HistoryHeroUnit : BaseGameUnit
    {
        private HeroUnit _heroUnit;

        public TextMeshPro Attack;
        public TextMeshPro Health;

        public TextMeshPro Firepower;
        public TextMeshPro Psycharge;

        public SpriteRenderer HeroImage;
        public GameObject FirepowerNode;
        public GameObject PsychargeNode;

        public HeroUnit HeroUnit 
             { 
              get { return _heroUnit; }
              // The assigned value must not be null, since its members are read before any check;
              // the texts are filled once here and do not follow later changes to the unit.
              set
              {
                   _heroUnit = value;
                   Id = value.Id;
                   Attack.text = value.Damage.ToString();
                   Health.text = value.Health.ToString();

                   if (value.Power > 0)
                   {
                        Firepower.text = value.Power.ToString();
                        FirepowerNode.SetActive(true);
                   }
                   else
                   {
                        FirepowerNode.SetActive(false);
                   }

                   if (value.PsyCharge > 0)
                   {
                        Psycharge.text = value.PsyCharge.ToString();
                        PsychargeNode.SetActive(true);
                   }
                   else
                   {
                        PsychargeNode.SetActive(false);
                   }

                   // The portrait is optional; when set, its sprite is loaded from the
                   // "FactionTextures" group keyed by the hero's BotId.
                   if (HeroImage != null)
                        HeroImage.sprite = ResourceManager.Instance.Load<Sprite>("FactionTextures", _heroUnit.BotId);
              }
         }
        
        void Start ()
        {
            UnitBoardIndex = -1;
        }
        
        void Update () 
        {
        }
    }
}
