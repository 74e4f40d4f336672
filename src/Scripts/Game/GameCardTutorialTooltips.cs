/*
 * Holds a card preview's three tutorial tooltip objects, which GameCardPreview turns on and off.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class GameCardTutorialTooltips : MonoBehaviour
    {
        public GameObject TutorialTooltip;
        public GameObject TutorialTooltipStats;
        public GameObject TutorialTooltipCost;
    }
}
