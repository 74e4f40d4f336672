/*
 * On each left mouse click, logs the number of immediate Steam friends and then each friend's
 * persona name and state through ScLogger.
 */
using Assets.Scripts.Log;
using Steamworks;
using UnityEngine;

namespace Assets.Scripts.Tests
{
	public class TestSteam : MonoBehaviour
	{
		public void Start()
		{
			// Reads SteamManager.Instance once at start, before Update makes any SteamFriends
			// call.
			SteamManager steamManager = SteamManager.Instance;
		}

		public void Update()
		{
			if (!Input.GetMouseButtonDown(0))
			{
				return;
			}
			ScLogger.I("before first call", ScLogger.ModuleType.Unknown);
			int friendCount = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate);
			ScLogger.I("Listing " + friendCount + " Friends.", ScLogger.ModuleType.Unknown);
			// Indices run from 0 to friendCount - 1; with no friends, only the count line is
			// logged.
			for (int i = 0; i < friendCount; i++)
			{
				CSteamID friendByIndex = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate);
				string friendPersonaName = SteamFriends.GetFriendPersonaName(friendByIndex);
				EPersonaState friendPersonaState = SteamFriends.GetFriendPersonaState(friendByIndex);
				ScLogger.I(friendPersonaName + " is " + friendPersonaState, ScLogger.ModuleType.Unknown);
			}
		}
	}
}
