/*
 * Reads a tutorial step that names an animation and its target uids, and on Perfom asks
 * GameManager to play that animation on those targets.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using P31RestKit;

namespace Assets.Scripts.Game.Data.Tutorials
{
    public class TutorialAnimation : BaseResponse
    {
        private string _animationId;
        private List<string> _targets = new List<string>();

        #region Implementation of IResponse

        public override IResponse Init(JSONObject json)
        {
            // The targets array is read without a HasField check and appended in JSON order,
            // without clearing earlier entries.
            for (var i = 0; i < json[TYPE_KEY_TARGETS].Count; i++)
            {
                _targets.Add(json[TYPE_KEY_TARGETS][i].str);
            }
	        json.GetField(ref _animationId, TYPE_KEY_ANIMATION_ID, s => _animationId = null);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new TutorialAnimation();
        }

        public override void Perfom()
        {
            NoSingleton<GameManager>.Instance.ShowTutorialAnimation(_targets, _animationId);
        }
        #endregion
    }
}
