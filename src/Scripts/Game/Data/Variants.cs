/*
 * Parses the list of actions the server currently allows and answers lookups over it. Perfom
 * reselects the current unit so the new actions apply, then clears the pending flag.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class Variants : BaseResponse
    {
        private List<AvailableAction> _actions = new List<AvailableAction>();

        public Variants()
        {
        }

        public List<AvailableAction> Actions
        {
            get { return _actions; }
        }

        /// <summary>
        /// Clearing first means each response replaces the previous actions rather than adding to
        /// them.
        /// </summary>
        public override IResponse Init(JSONObject json)
        {
            Actions.Clear();

            // A missing actions field leaves the list empty; each entry is parsed by the
            // registered action prototype.
            JSONObject jArray = json[TYPE_KEY_ACTIONS];

            for (int i = 0; jArray != null && i < jArray.Count; ++i)
            {
                Actions.Add((AvailableAction) GlobalManager.Instance.Requests[TYPE_KEY_ACTION].Create(jArray[i], false));
            }

            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            return this;
        }

        /// <summary>
        /// Returns the first action whose Match accepts the pair, or null when none does.
        /// </summary>
        public AvailableAction GetAction(string from, string to)
        {
            foreach (AvailableAction action in Actions)
            {
                if (action.Match(@from, to))
                {
                    return action;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares only TargetFrom by string equality; the target side is not considered.
        /// </summary>
        public bool HasAnyActions(string from)
        {
            foreach (AvailableAction aa in _actions)
            {
                if (aa.TargetFrom == @from)
                {
                    return true;
                }
            }

            return false;
        }

        public override IResponse CreateInstance()
        {
            return new Variants();
        }

        /// <summary>
        /// Passes the already selected unit back to SelectUnit with true, then marks that no
        /// actions are pending.
        /// </summary>
        public override void Perfom()
        {
            NoSingleton<GameManager>.Instance.SelectUnit(NoSingleton<GameManager>.Instance.SelectedUnit, true);
            NoSingleton<GameManager>.Instance.NewActionsPending = false;
        }
    }
}
