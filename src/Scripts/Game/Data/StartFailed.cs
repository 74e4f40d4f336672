/*
 * Response that only records its message type. Perfom is empty, so receiving it triggers no action
 * from this class.
 */
namespace Assets.Scripts.Game.Data
   {
       using Engine;
       using Game.Interfaces;
       using Platforms;

       public class StartFailed : BaseResponse
       {
           public override IResponse Init(JSONObject json)
           {
               json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
               return this;
           }

           public override IResponse CreateInstance()
           {
               return new StartFailed();
           }

           public override void Perfom()
           {	
           }
       }
   }
