/*
 * Server push with the current spectator count. It passes the count to
 * GameManager.UpdateSpectatorCount, the same call SpectatorAuthorization makes after a successful
 * join.
 */
namespace Assets.Scripts.Game.Data
   {
       using Assets.Scripts.Engine;
       using Assets.Scripts.Game.Interfaces;

       public class SpectatorCountUpdate : BaseResponse
       {
           private int _count;

           public int Count
           {
               get { return this._count; }
           }

           public override IResponse Init(JSONObject json)
           {
               // A missing count becomes 0, and 0 is then forwarded as the new count.
               json.GetField(ref _count, TYPE_KEY_COUNT, s => _count = 0);
               json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
               return this;
           }

           public override IResponse CreateInstance()
           {
               return new SpectatorCountUpdate();
           }

           public override void Perfom()
           {
               NoSingleton<GameManager>.Instance.UpdateSpectatorCount(_count);
           }
       }
   }
