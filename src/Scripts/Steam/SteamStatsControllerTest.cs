/*
 * A MonoBehaviour that only defines the Steam stat key constant for total victories.
 */
using UnityEngine;
using Assets.Scripts.Serialization;
using Steamworks;
using Assets.Scripts.Analytics;

namespace Assets.Scripts.Steam
{
    public class SteamStatsControllerTest : MonoBehaviour {
        public const string ANNUNAKI_STAT_KEY = "annunaki_victories";
    }
}
