/*
 * Parses a short hero summary: a string id and three localized texts for the name, key ability and
 * game focus, all built with the same params node. The text properties return each string's built
 * text, so Init must run before they are read.
 */
using Assets.Scripts.Game.Data.Common;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class CompressedHero : BaseResponse
    {
        private string _id;
        private ParametrizedString _keyAbility;
        private ParametrizedString _gameFocus;
        private ParametrizedString _name;

        public CompressedHero()
        {
        }

        public string Name { get { return _name.BuiltString; } }

        public string KeyAbility { get { return _keyAbility.BuiltString; } }

        public string GameFocus { get { return _gameFocus.BuiltString; } }

        public string Id { get { return _id; } }

        public override IResponse Init(JSONObject json)
        {
            _name = new ParametrizedString(json[TYPE_KEY_NAME], json[TYPE_KEY_PARAMS], false);
            _keyAbility = new ParametrizedString(json[TYPE_KEY_KEY_ABILITY], json[TYPE_KEY_PARAMS], false);
            _gameFocus = new ParametrizedString(json[TYPE_KEY_GAME_FOCUS], json[TYPE_KEY_PARAMS], false);
            // The id comes from the uniquestringid key, not the id key, and is null when that key
            // is absent.
            json.GetField(ref _id, "uniquestringid", delegate(string s) { _id = null; });
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new CompressedHero();
        }

        public override void Perfom()
        {
        }
    }
}
