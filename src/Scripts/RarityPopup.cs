using System;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts {
    public class RarityPopup : MonoBehaviour {
        public Text[] Rarities;

        public RarityPopup() {
        }

        void Start() {
            if (Rarities != null) {
                for (int index = 0; index < Rarities.Length; index++) {
                    // Label i shows the rarity stored under the key i+1, with its first letter
                    // made upper case: Rarities[0] uses "1", and Rarities[2] uses "3".
                    Rarities[index].text = SimpleSingleton<CaseTranslator>.Instance.TranslateCase(SimpleSingleton<RarityStorage>.Instance.GetName(String.Empty + (index + 1)), CaseTranslator.Case.MakeFirstLetterUpper);
                }    
            }
        }
    }
}
