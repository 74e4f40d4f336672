using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Friends
{
    /// <summary>
    /// The friends window's counters of players online, searching a raid and searching a ranked game.
    /// </summary>
    public class ChatOnline : MonoBehaviour
    {
        public Text OnlineCounterText;
        public Text SearchRaidCounterText;
        public Text SearchRankCounterText;
    }
}
