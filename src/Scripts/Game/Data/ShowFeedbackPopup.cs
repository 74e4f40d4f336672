/*
 * Server response that, once parsed, asks the shared PopupController to show the leave-feedback
 * popup. Parsing reads only the message type.
 */
namespace Assets.Scripts.Game.Data
   {
       using Assets.Scripts.AssetManagement;
       using Assets.Scripts.Engine;
       using Assets.Scripts.Game.API;
       using Assets.Scripts.Game.Interfaces;
       using Assets.Scripts.Game.Network;
       using Assets.Scripts.Log;
       using Assets.Scripts.Platforms;
       using Assets.Scripts.Popups;

       public class ShowFeedbackPopup : BaseResponse
       {
           public override IResponse Init(JSONObject json)
           {
               // Only the type key is read. The fallback lambda sets _type to null when the key
               // can't be read.
               json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
               return this;
           }

           public override IResponse CreateInstance()
           {
               return new ShowFeedbackPopup();
           }

           public override void Perfom()
           {
               SimpleSingleton<PopupController>.Instance.ShowLeaveFeedbackPopup();
           }
       }
   }
