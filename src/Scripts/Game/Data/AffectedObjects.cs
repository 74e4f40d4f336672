/*
 * Reads a list of changed objects, building each element with the request table entry named by
 * that element's own type field. Perfom then passes the objects, in message order, to the board's
 * ObjectChanged. Init only fills the list and nothing touches the board until Perfom, which
 * returns without doing anything when no board state exists yet.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// The objects an action changed, each a complete message (unit, herounit...) built through the
    /// prototype table. Changed units replace their old state on the board.
    /// </summary>
    public class AffectedObjects : GameAction
    {
        private readonly List<IResponse> _objects = new List<IResponse>();

        public AffectedObjects()
        {
        }

        public List<IResponse> Objects
        {
            get { return _objects; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // Cleared first so a reused instance never reapplies objects from an earlier message.
            // With no objects key, the list stays empty and Perfom applies nothing.
            _objects.Clear();
            JSONObject objects = json[TYPE_KEY_OBJECTS];
            if (objects == null)
            {
                return this;
            }

            for (int i = 0; i < objects.Count; i++)
            {
                string type = null;
                objects[i].GetField(ref type, TYPE_KEY_TYPE, s => type = null);
                // An element with no type, or with a type the table doesn't know, is skipped
                // without error, so one unknown kind doesn't stop the rest. For example, types
                // unit, foo and herounit give two entries when only foo is unregistered.
                if (type != null && SimpleSingleton<GlobalManager>.Instance.Requests.ContainsKey(type))
                {
                    _objects.Add(SimpleSingleton<GlobalManager>.Instance.Requests[type].Create(objects[i], false));
                }
            }
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new AffectedObjects();
        }

        public override void Perfom()
        {
            Board board = GameManager.Instance.BoardState;
            if (board == null)
            {
                return;
            }

            foreach (IResponse affected in _objects)
            {
                board.ObjectChanged(affected);
            }
        }

        public override string GetDescription()
        {
            // Counts the objects actually parsed, after unknown ones were dropped.
            return _objects.Count + " objects affected";
        }
    }
}
