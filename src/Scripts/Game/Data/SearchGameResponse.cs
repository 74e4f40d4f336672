/*
 * Handles the matchmaking search reply. Init runs the base parsing and then reads the code, user
 * id, room id and signature. On code 0, Perfom records the user id in analytics and marks the
 * lobby room as non-spectator. It then stores the ids and starts either the tutorial or a normal
 * game, depending on the signature. On any other code it clears the searching status and shows the
 * deck editor or a generic error.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game.Data.Lobby;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using UnityEngine;

namespace Assets.Scripts.Game.Data
{
	public class SearchGameResponse : BaseResponse
	{
		public override Interfaces.IResponse Init(JSONObject json)
		{
			// Base parsing runs first, so the fields read below are set after anything it sets.
			base.Init(json);
			json.GetField(ref this._rc, "rc", delegate(string s)
			{
				this._rc = 0;
			});
			json.GetField(ref this._userID, BaseResponse.TYPE_KEY_USERID, delegate(string s)
			{
				this._userID = null;
			});
			json.GetField(ref this._roomID, BaseResponse.TYPE_KEY_ROOMID, delegate(string s)
			{
				this._roomID = null;
			});
			json.GetField(ref this._type, BaseResponse.TYPE_KEY_TYPE, delegate(string s)
			{
				this._type = null;
			});
			json.GetField(ref this._signature, "signature", delegate(string s)
			{
				this._signature = null;
			});
			return this;
		}

		public string RoomId
		{
			get
			{
				return this._roomID;
			}
		}

		public string UserId
		{
			get
			{
				return this._userID;
			}
		}

		public int Rc
		{
			get
			{
				return this._rc;
			}
		}

		public bool IsTutorial
		{
			get
			{
				// True only for a non-empty signature starting with "tutorial", for example
				// "tutorial_1"; null or "" gives false.
				return !string.IsNullOrEmpty(this._signature) && this._signature.StartsWith("tutorial");
			}
		}

		public string Signature
		{
			get
			{
				return this._signature;
			}
		}

		public override Interfaces.IResponse CreateInstance()
		{
			return new SearchGameResponse();
		}

		public override void Perfom()
		{
			if (this._rc == 0)
			{
				// The user id is logged as the game id, and the current analytics pack is saved at
				// once.
				UnitySingleton<ClientServerAnalytics>.Instance.CurrentPack.AddGameId(this.UserId);
				UnitySingleton<ClientServerAnalytics>.Instance.SaveOnePack(UnitySingleton<ClientServerAnalytics>.Instance.CurrentPack.Path);
				PrepareRoom prepareRoom = (PrepareRoom)SimpleSingleton<GlobalManager>.Instance.Requests["out.preparelobbyroom"];
				prepareRoom.IsSpectator = false;
				UnitySingleton<MainMenuManager>.Instance.LastUserId = this.UserId;
				UnitySingleton<MainMenuManager>.Instance.LastRoomId = this.RoomId;
				if (this.IsTutorial)
				{
					UnitySingleton<MainMenuManager>.Instance.StartTutorialGame();
					SimpleSingleton<TutorialEvents>.Instance.StartTutorial(this._signature);
					// Stops any scene load in progress and clears its handle, so the tutorial does
					// not compete with it.
					if (UnitySingleton<SceneLoader>.Instance.LoadSceneCoroutine != null)
					{
						UnitySingleton<SceneLoader>.Instance.StopCoroutine(UnitySingleton<SceneLoader>.Instance.LoadSceneCoroutine);
						UnitySingleton<SceneLoader>.Instance.LoadSceneCoroutine = null;
					}
				}
				else
				{
					UnitySingleton<MainMenuManager>.Instance.StartGame(false, false);
				}
			}
			else
			{
				UnitySingleton<MainMenuManager>.Instance.SetLookingForGameStatus(false, true, false);
				// Codes 4, 5 and 404 open the deck editor; every other failure shows the generic
				// search error.
				if (this._rc == 4 || this._rc == 5 || this._rc == 404)
				{
					SimpleSingleton<PopupController>.Instance.ShowEditDeckPopup();
				}
				else
				{
					InformationPopup component = SimpleSingleton<PopupController>.Instance.ShowInformationPopup(SimpleSingleton<Strings>.Instance.GetString("search_failed_unknown")).GetComponent<InformationPopup>();
					component.IsError = true;
				}
			}
		}

		private string _userID;

		private string _roomID;

		private string _signature;

		private int _rc;
	}
}
