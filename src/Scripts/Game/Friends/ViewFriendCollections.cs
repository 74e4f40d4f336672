using System.Collections.Generic;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Friends
{
	/// <summary>
	/// A friend's decks (out.viewcollections): the friend's uid and the decks, parsed like the player's own. No
	/// window shows them, so applying it changes nothing; the response stays in GlobalManager.Requests. The empty
	/// Start and Update methods do nothing.
	/// </summary>
	public class ViewFriendCollections : BaseResponse
	{
		private string _uid;
		private DeckList _deckList = new DeckList();

		public ViewFriendCollections() : base()
		{
		}

		public string Uid
		{
			get { return _uid; }
		}

		public List<Deck> Decks
		{
			get { return _deckList.DecksList; }
		}

		private void Start()
		{
		}

		private void Update()
		{
		}

		/// <summary>
		/// A refused request (rc 1, not a friend) has no collections and leaves the list empty.
		/// </summary>
		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref _uid, TYPE_KEY_UID, s => _uid = null);
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
			JSONObject jsonDecks = json[TYPE_KEY_DECKS];
			if (jsonDecks != null && !jsonDecks.IsNull)
			{
				_deckList = (DeckList)GlobalManager.Instance.Requests[TYPE_KEY_DECKS].Create(jsonDecks, false);
			}
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new ViewFriendCollections();
		}

		public override void Perfom()
		{
		}
	}
}
