/*
 * Carries user search results: Init rebuilds the list from the users array, one UserState per
 * element through the "userstate" factory, and Perfom asks an open add-friend popup to refresh its
 * search content.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Popups;

namespace Assets.Scripts.Game.Friends
{
	public class SearchUser : BaseResponse
	{
		private List<UserState> _usersList = new List<UserState>();

		public List<UserState> UsersList => _usersList;

		public SearchUser()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			// Clearing first means a reused instance holds only the latest results rather than an
			// accumulation.
			_usersList.Clear();
			for (int i = 0; i < json[TYPE_KEY_USERS].Count; i++)
			{
				_usersList.Add((UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"].Create(json[TYPE_KEY_USERS][i]));
			}
			json.GetField(ref _type, TYPE_KEY_TYPE, delegate
			{
				_type = null;
			});
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new SearchUser();
		}

		public override void Perfom()
		{
			if (SimpleSingleton<PopupController>.Instance.HasPopup<AddFriendWindowController>())
			{
				AddFriendWindowController addFriendWindowController = SimpleSingleton<PopupController>.Instance.Get<AddFriendWindowController>();
				addFriendWindowController.GetComponent<AddFriendWindowController>().UpdateSearchContent();
			}
		}
	}
}
