/*
 * A Unity component that shows one salvage item. The card overload draws the card into CanvasCard,
 * and the number overload writes the value into TextParam. Each overload does nothing when its
 * target is null.
 */
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Raid {
    public class Salvage : MonoBehaviour {
        public string SalvageType;
        public GameCardCanvas CanvasCard;
        public Text TextParam;

        public Salvage() {
        }

        public void Init(CompressedCard card) {
            if (card != null && this.CanvasCard != null) {
                this.CanvasCard.UpdateGameCard(card);
            }
        }

        public void Init(int value) {
            if (TextParam != null) {
                TextParam.text = value.ToString();
            }
        }
    }
}
