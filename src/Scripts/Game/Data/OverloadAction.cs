/*
 * A game action that writes a hero's current and next overload from a server message, then lets
 * the game manager react.
 */
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// New overload values for the hero of side Index.
    /// </summary>
    public class OverloadAction : GameAction
    {
        private int _index;
        private int _currentOverload;
        private int _nextOverload;

        public OverloadAction()
        {
        }

        public int Index
        {
            get { return _index; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // A missing index becomes -1, which the range check in Perfom rejects.
            json.GetField(ref _index, TYPE_KEY_INDEX, s => _index = -1);
            json.GetField(ref _currentOverload, TYPE_KEY_CUR_OVERLOAD, s => _currentOverload = 0);
            json.GetField(ref _nextOverload, TYPE_KEY_NEXT_OVERLOAD, s => _nextOverload = 0);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new OverloadAction();
        }

        public override void Perfom()
        {
            Board board = GameManager.Instance.BoardState;
            // The board, its hero array and the hero slot are each checked. If any check fails the
            // values are dropped, but OnOverload is still called.
            if (board != null && board.Heroes != null && _index >= 0 && _index < board.Heroes.Length && board.Heroes[_index] != null)
            {
                board.Heroes[_index].CurOverload = _currentOverload;
                board.Heroes[_index].NextOverload = _nextOverload;
            }
            GameManager.Instance.OnOverload();
        }

        public override string GetDescription()
        {
            // For example, current 2, next 3 and index 0 give "overload 2/3 for " followed by the
            // description of side 0.
            return "overload " + _currentOverload + "/" + _nextOverload + " for " + GetPlayerDescription(_index);
        }
    }
}
