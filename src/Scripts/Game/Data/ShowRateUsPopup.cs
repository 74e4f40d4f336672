/*
 * Server response that queues the rate-me popup, but only when the platform reports that reviews
 * are available. The queued popup carries a condition that passes only while the home or mode
 * selection scene is loaded.
 */
namespace Assets.Scripts.Game.Data
   {
       using Assets.Scripts.AssetManagement;
       using Assets.Scripts.Engine;
       using Assets.Scripts.Game.Interfaces;
       using Assets.Scripts.Platforms;
       using Assets.Scripts.Popups;

       public class ShowRateUsPopup : BaseResponse
       {
           public override IResponse Init(JSONObject json)
           {
               json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
               return this;
           }

           public override IResponse CreateInstance()
           {
               return new ShowRateUsPopup();
           }

           public override void Perfom()
           {
               // If the platform reports no review support, this response does nothing at all.
               if (PlatformsConsts.ReviewAvailable())
               {
                   SimpleSingleton<PopupController>.Instance.AddPopupToQueue("Pop_Up_RateMe", false, null, () =>
                   {
                       return IsThisSceneGoodToShowPopup();
                   });
               }
           }

           /// <summary>
           /// True only while the loaded scene is HomeScene or ModeSelectionScene. Any other scene
           /// returns false.
           /// </summary>
           private bool IsThisSceneGoodToShowPopup()
           {
               return (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "HomeScene" ||
                        SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "ModeSelectionScene");
           }
       }
   }
