/*
 * Handles the server's reply to creating a deck. On success it gives the server's uid to the local
 * deck whose signature matches, reloads all decks if no deck has that uid, and scrolls the deck
 * list to it. On failure it reloads all decks.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.UI.SceneContollers.Common;

namespace Assets.Scripts.Game.Data
{
	public class NewCollection : BaseResponse
	{
		private int _rc;

		private string _uid;
		/// <summary>
		/// Local identifier of the deck, used to find it before it has a server uid.
		/// </summary>
		private string _signature;

		public NewCollection()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref this._uid, "uid", delegate
			{
				this._uid = null;
			});
			json.GetField(ref this._signature, "signature", delegate { this._signature = null; });
			json.GetField(ref this._rc, "rc", delegate
			{
				this._rc = 0;
			});
			json.GetField(ref this._type, TYPE_KEY_TYPE, delegate
			{
				this._type = null;
			});

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new NewCollection();
		}

		public override void Perfom()
		{
			if (this._rc == 0)
			{
				// Reads the deck list held by the registered "out.availablecollections" entry.
				var availableDecks = (AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
				// The deck is matched by signature, and its Id is then set to the server uid.
				if (!string.IsNullOrEmpty(this._signature) && availableDecks.AllDecks.Find(f => f.Signature == _signature) != null)
				{
					availableDecks.AllDecks.Find(f => f.Signature == _signature).Id = this._uid;
				}
				// If no local deck has the new uid, for example because the signature matched
				// nothing, the full deck list is requested again.
				if (availableDecks.AllDecks.Find(f => f.Id == this._uid) == null)
				{
					UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetAllDecks();
				}
				// Scrolls only when the deck list view exists.
				if (NoSingleton<DecksScroll>.HasInstance())
				{
					NoSingleton<DecksScroll>.Instance.RunToItem(this._uid);
				}
			}
			else
			{
				UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetAllDecks();
			}
		}
	}
}
