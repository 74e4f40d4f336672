using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Board coordinates: the side (player index) and the slot on that side. A negative position
    /// points at the side's hero instead of a unit.
    /// </summary>
    public class Point : BaseResponse
    {
        private int _side;
        private int _position;

        public Point()
        {
        }

        public Point(int side, int position)
        {
            _side = side;
            _position = position;
        }

        public int Side
        {
            get { return _side; }
            set { _side = value; }
        }

        public int Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public override IResponse Init(JSONObject json)
        {
            if (json == null || json.IsNull)
            {
                return this;
            }

            // "y" carries the side and "x" the slot, as the test scene's deploy messages write them.
            json.GetField(ref _side, "y", s => _side = 0);
            json.GetField(ref _position, "x", s => _position = -1);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new Point();
        }

        public override void Perfom()
        {
        }

        public override string ToString()
        {
            return "(" + _side + ", " + _position + ")";
        }
    }
}
