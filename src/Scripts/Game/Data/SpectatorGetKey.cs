/*
 * Answer to a spectator's request for a room key. On failure, the room is dropped from the cached
 * RoomList stored under out.getrooms. On success, a new PrepareRoom marked as spectator is built
 * from the parsed room and user ids, stored under out.preparelobbyroom, and performed.
 * SpectatorAuthorization later reads that stored PrepareRoom, so storing it is what links the two
 * responses.
 */
namespace Assets.Scripts.Game.Data
   {
       using Lobby;
       using Assets.Scripts.Common;
       using Assets.Scripts.Engine;
       using Assets.Scripts.Game.Interfaces;
       using Assets.Scripts.Game.Network;
       using Assets.Scripts.Log;
       using UnityEngine;

       public class SpectatorGetKey : BaseResponse
       {
           // Methods
           public override IResponse Init(JSONObject json)
           {
               json.GetField(ref this._userID, TYPE_KEY_USERID, s => _userID = null);
               json.GetField(ref this._roomID, TYPE_KEY_ROOMID, s => _roomID = null);
               json.GetField(ref this._accessKey, TYPE_KEY_ACCESS_KEY, s => _accessKey = null);
               json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
               // When rc is absent it defaults to 0, so a reply without rc takes the success path.
               json.GetField(ref _rc, "rc", s => _rc = 0);
               return this;
           }

           // Creates instance of its type and fill with default values (for further using in template method)
           public override IResponse CreateInstance()
           {
               return new SpectatorGetKey();
           }

           public override void Perfom()
           {
               // If we have received error, remove room from RoomList. 
	       		if (_rc != 0)
	       		{
		           RoomList list	= (RoomList)SimpleSingleton<GlobalManager>.Instance.Requests["out.getrooms"];
		           // The room removed is the one named by this reply's room id.
		           list.RemoveRoom(this.RoomId);
		           return;
		       	}

		       	// Send PrepareLobbyRoomRequest
		       	PrepareRoom info = new PrepareRoom();
		       	// Room and user ids come straight from this reply. Either may be null if its key
		       	// was missing.
		       	info.RoomId = this.RoomId;
		       	info.UserId = this.UserId;
		       	info.IsSpectator = true;

		       	// It is stored before Perfom is called. SpectatorAuthorization.Perfom later casts
		       	// this same entry and sets PlayerIndex on it.
		       	SimpleSingleton<GlobalManager>.Instance.Requests["out.preparelobbyroom"] = info;
		       	info.Perfom();
           }

           // Fields
           private string      _userID;
           private string      _roomID;
           private string      _accessKey;
           private int         _rc;	
           
           // Properties
           public string RoomId
           {
		        get { return this._roomID;  }
		        set { this._roomID	=	value;  }
           }
           public string UserId
           {
		        get { return this._userID;  }
		        set { this._userID	=	value;  }
	       }
	       public string AccessKey
	       {
		        get { return this._accessKey;   }
		        set { this._accessKey   =   value;  }
	       }
       }
   }
