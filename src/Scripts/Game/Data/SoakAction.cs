/*
 * Game action that carries a target string. Parsing runs the base GameAction parsing first, then
 * reads the target and the type. Performing it passes the whole action to GameManager.OnSoak,
 * which can read Target from it.
 */
namespace Assets.Scripts.Game.Data
{
    using Log;
    using Engine;
    using Game.Interfaces;
    using Assets.Scripts.Game.Data.GamePlayStuff.GameDecorations;
    using Assets.Scripts.AssetManagement.MaterialManagment;
    using Assets.Scripts.Engine.Async;

    public class SoakAction : GameAction
    { 
        private string _target;
        public SoakAction()
        {
        }
        public string Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // A missing target leaves Target null, and OnSoak receives the action with Target
            // null.
            json.GetField(ref _target, "target", s => _target = null);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
			return this;
		}
		
		// Creates instance of its type and fill with default values (for further using in template method)
		public override IResponse CreateInstance()
		{
            return new SoakAction();
		}

        public override void Perfom()
        {
            NoSingleton<GameManager>.Instance.OnSoak(this);
        }

        public override string GetDescription()
        {
            // Fixed text that does not depend on Target.
            return "soak effect";
        }
    }
}
