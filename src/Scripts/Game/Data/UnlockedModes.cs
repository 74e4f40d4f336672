/*
 * Collects newly unlocked game modes from a reply and hands them to the shared available-modes
 * list.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Game modes the server has just unlocked for the player.
    /// </summary>
    public class UnlockedModes : BaseResponse
    {
        private readonly List<string> _modes = new List<string>();

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            _modes.Clear();
            JSONObject modes = json[TYPE_KEY_MODES];
            // An array under the modes key is read entry by entry, keeping only the strings.
            // Otherwise a single mode is taken from the name field.
            if (modes != null && modes.IsArray)
            {
                for (int i = 0; i < modes.Count; i++)
                {
                    if (modes[i].IsString)
                    {
                        _modes.Add(modes[i].str);
                    }
                }
            }
            else
            {
                string mode = null;
                json.GetField(ref mode, TYPE_KEY_NAME, s => mode = null);
                if (mode != null)
                {
                    _modes.Add(mode);
                }
            }
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new UnlockedModes();
        }

        public override void Perfom()
        {
            // An empty result, such as no modes array and no name, sends nothing to
            // AvailableModes.
            if (_modes.Count > 0)
            {
                SimpleSingleton<AvailableModes>.Instance.UnlockModes(_modes);
            }
        }
    }
}
