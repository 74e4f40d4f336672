using System;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Achievements
{
    /// <summary>
    /// Base of the rewards an achievement grants. Perfom grants the reward; the description is
    /// used to list it in the achievement popup.
    /// </summary>
    public abstract class RewardResponse : BaseResponse
    {
        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            return this;
        }

        /// <summary>
        /// Rewards are created through the prototype table; each one is a new object of the
        /// prototype's own type.
        /// </summary>
        public override IResponse CreateInstance()
        {
            return (IResponse)Activator.CreateInstance(GetType());
        }

        public override void Perfom()
        {
            AddReward();
        }

        protected abstract void AddReward();

        public abstract string GetHumanReadableDescription();
    }
}
