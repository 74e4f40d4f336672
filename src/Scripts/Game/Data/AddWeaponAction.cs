/*
 * Carries a weapon for one side of the board and hands the whole action to GameManager.OnWeaponAdd
 * when performed. The weapon is built by the request table entry named by the same key as its JSON
 * field. GetTime scales a base of 0.2 by the game's time scaler.
 */
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Equips the hero of side Index with a weapon.
    /// </summary>
    public class AddWeaponAction : GameAction
    {
        private int _index;
        private Weapon _weapon;

        public AddWeaponAction()
        {
        }

        public int Index
        {
            get { return _index; }
        }

        public Weapon Weapon
        {
            get { return _weapon; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // A missing index defaults to 0.
            json.GetField(ref _index, TYPE_KEY_INDEX, s => _index = 0);
            _weapon = (Weapon)GlobalManager.Instance.Requests[TYPE_KEY_WEAPON].Create(json[TYPE_KEY_WEAPON], false);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new AddWeaponAction();
        }

        public override void Perfom()
        {
            GameManager.Instance.OnWeaponAdd(this);
        }

        public override float GetTime()
        {
            // Example: with TimeScaler 0.5, GetTime returns 0.1.
            return 0.2f * GameManager.Instance.TimeScaler;
        }

        public override string GetDescription()
        {
            return "weapon added to " + GetPlayerDescription(_index);
        }
    }
}
