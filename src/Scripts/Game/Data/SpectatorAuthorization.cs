/*
 * Handles the server's answer when a spectator joins a room. It reuses the PrepareRoom request
 * that SpectatorGetKey stored under out.preparelobbyroom, so that entry must exist before Perfom
 * runs. A zero rc starts the game for that room, sets the next planet and updates the spectator
 * count. Any other rc sends the player back to ModeSelectionScene.
 */
namespace Assets.Scripts.Game.Data
   {
       using Lobby;
       using Assets.Scripts.Common;
       using Assets.Scripts.Engine;
       using Assets.Scripts.Engine.Scenes;
       using Assets.Scripts.Game.Interfaces;
       using Assets.Scripts.Game.Network;
       using Assets.Scripts.Log;
       using UnityEngine;

       public class SpectatorAuthorization : BaseResponse
       {
           /// <summary>
           /// Result code. When rc is absent it counts as 0, so the reply takes the success path.
           /// </summary>
           private int _rc;

           private int _index;
           private string _planetName;
           private bool _showCards;
           private int _spectatorCount;

           public bool ShowCards
           {
               get
               {
                   return this._showCards;
               }
           }

           public int SpectatorCount
           {
               get
               {
                   return this._spectatorCount;
               }
           }

           public override IResponse Init(JSONObject json)
           {
               json.GetField(ref _rc, "rc", s => _rc = 0);
               json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
               // The index is written into the shared PrepareRoom before rc is checked, so it is
               // set even when the join failed.
               json.GetField(ref _index, TYPE_KEY_INDEX, s => _index = 0);
               json.GetField(ref _spectatorCount, TYPE_KEY_SPECTATOR_COUNT, s => _spectatorCount = 0);
               json.GetField(ref _showCards, TYPE_KEY_SHOW_CARDS, s => _showCards = false);
               json.GetField(ref _planetName, TYPE_KEY_PLANET, s => _planetName = null);
               return this;
           }

           public override IResponse CreateInstance()
           {
               return new SpectatorAuthorization();
           }

           public override void Perfom()
           {
               // The direct cast throws if the entry stored under this key is not a PrepareRoom.
               PrepareRoom info = (PrepareRoom)SimpleSingleton<GlobalManager>.Instance.Requests["out.preparelobbyroom"];
               info.PlayerIndex = _index;

               if (_rc == 0)
               {
                   NoSingleton<GameManager>.Instance.StartGame(info.RoomId, NoSingleton<GameManager>.Instance.GameMode, false, null);
                   // The planet is set after StartGame, using the parsed name. That name is null
                   // if the planet key was absent.
                   UnitySingleton<PlanetObject>.Instance.SetNextPlanetId(_planetName, false);
                   NoSingleton<GameManager>.Instance.UpdateSpectatorCount(_spectatorCount);
               }
               else
               {
                   UnitySingleton<SceneLoader>.Instance.GoToNextScene("ModeSelectionScene");
               }
           }
       }
   }
