/*
 * Answers whether the current player qualifies for Steam feedback prompts, and opens the Steam
 * overlay page. The constructor loads two text resources once: a comma-separated list of user ids
 * ranked by a number, and a JSON object whose keys are ids for double requests. The properties
 * then check the current user id against these lists, or check the session number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;

namespace Assets.Scripts
{
	public class SteamFeedback : SimpleSingleton<SteamFeedback>
	{
		private List<string> _acceptedIds = new List<string>();
		private List<string> _acceptedIdsForDoubleRequest = new List<string>();

		public SteamFeedback()
		{
			Dictionary<string, int> matches = new Dictionary<string, int>();

			var textAsset = UnityEngine.Resources.Load<UnityEngine.TextAsset>("top_users");
			if (textAsset != null)
			{
				string str = textAsset.text;
				string[] lines = str.Split('\n');

				foreach (string line in lines)
				{
					// Expects lines like "id,x,12", with the id first and an integer in the third
					// field; shorter lines or a non-integer third field are skipped.
					string[] ids = line.Split(',');
					if (ids.Length > 2)
					{
						int match = 0;
						if (int.TryParse(ids[2], out match))
						{
							_acceptedIds.Add(ids[0]);
							// A repeated id is added to the list again, and its count becomes the
							// last value read.
							matches[ids[0]] = match;
						}
					}
				}
			}

			// Sorts ids by count, highest first, so "a,_,5" and "b,_,9" give [b, a].
			_acceptedIds = _acceptedIds.OrderByDescending(key => matches[key]).ToList();

			textAsset = UnityEngine.Resources.Load<UnityEngine.TextAsset>("top_users_for_double_request");
			if (textAsset != null)
			{
				JSONObject jsonObject = new JSONObject(textAsset.text);
				foreach (var id in jsonObject.keys)
				{
					_acceptedIdsForDoubleRequest.Add(id);
				}
			}
		}

		public bool CurrentPlayerIdAcceptedForDoubleRequest
		{
			get
			{
				// Reads the user id from the cached "userstate" request rather than from
				// SessionStatistics.
				var userState = ((UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]);
				return _acceptedIdsForDoubleRequest.Contains(userState.Uid);
			}
		}

		public bool CurrentPlayerIdAccepted
		{
			get { return _acceptedIds.Contains(SessionStatistics.Instance.UserId); }
		}

		public bool CurrentPlayerIdInTop500
		{
			get
			{
				// True only when the id's position in the sorted list is 0 to 499.
				return _acceptedIds.Contains(SessionStatistics.Instance.UserId) && _acceptedIds.IndexOf(SessionStatistics.Instance.UserId) < 500;
			}
		}

		public bool SessionNumberAccepted
		{
			get
			{
				// True for session numbers 0, 3, 6 and so on.
				return SessionStatistics.Instance.SessionNumber % 3 == 0;
			}
		}

		public void OpenFeedbackOverlay()
		{
			Steamworks.SteamFriends.ActivateGameOverlayToWebPage("http://store.steampowered.com/recommended/recommendgame/YOUR_STEAM_APP_ID");
		}
	}
}
