/*
 * A string-keyed bag of parameters whose AddParam returns the same instance, so calls chain, e.g.
 * new ParamsDictionary().AddParam("a", 1).AddParam("b", 2). Adding an existing key overwrites its
 * value.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Engine
{
    public class ParamsDictionary
    {
        private Dictionary<string, object> _params = new Dictionary<string, object>();

        public ParamsDictionary AddParam(string key, object param)
        {
            _params[key] = param;
            return this;
        }

        /// <summary>
        /// Returns null both for a missing key and for a key stored with null; HasParam tells them
        /// apart.
        /// </summary>
        public object GetParam(string key)
        {
            if (_params.ContainsKey(key))
            {
                return _params[key];
            }
            else
            {
                return null;
            }
        }

        public bool HasParam(string key)
        {
            return _params.ContainsKey(key);
        }

        public IEnumerable<string> GetParamsList()
        {
            return _params.Keys;
        }
    }
}
