/*
 * Reads the name of a newly unlocked faction from JSON and, when performed, passes it to the
 * shared AvailableFactions. A missing name leaves the field null, and performing then changes
 * nothing.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class UnlockFaction : BaseResponse
    {
        private string _unlockedFaction;

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _unlockedFaction, TYPE_KEY_NAME, x => _unlockedFaction = null);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new UnlockFaction();
        }

        public override void Perfom()
        {
            if (_unlockedFaction != null)
            {
                SimpleSingleton<AvailableFactions>.Instance.UnlockFaction(_unlockedFaction);
            }
        }
    }
}
