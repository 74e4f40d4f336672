/*
 * Tracks shirt ids, each with a flag saying whether it is opened, along with the current shirt id.
 * Init fills these from the response, and Perfom saves the raw response JSON to CustomPlayerPrefs.
 * The next and previous lookups step through opened shirts in the dictionary's enumeration order,
 * without wrapping around.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Friends;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Serialization;
using Assets.Scripts.UI.SceneContollers;
using UnityEngine;


namespace Assets.Scripts.Game.Data
{
    public class AvailableShirts : BaseResponse
    {
        private string _currentShirt;
        private static AvailableShirts _instance;
        /// <summary>
        /// A true value means opened. Locked ids stay in the dictionary so that navigation can skip
        /// over them.
        /// </summary>
        private Dictionary<string, bool> _shirtsList = new Dictionary<string, bool>();

        public AvailableShirts()
        {
            _instance = this;
        }

        public static AvailableShirts Instance
        {
            get { return _instance; }
        }

        public string CurrentShirt
        {
            get { return _currentShirt; }
        }

        public Dictionary<string, bool> ShirtsList
        {
            get { return _shirtsList; }
        }

        public override IResponse Init(JSONObject json)
        {
            for (int i = 0; i < json[TYPE_AVAILABLE_SHIRTS].Count; i++)
            {
                // Dictionary.Add throws ArgumentException if a uid repeats in the array.
                _shirtsList.Add(json[TYPE_AVAILABLE_SHIRTS][i]["uid"].str, json[TYPE_AVAILABLE_SHIRTS][i][TYPE_KEY_OPENED].b);
            }

            _currentShirt = json[TYPE_CURRENT_SHIRT].str;
            json.GetField(ref _type, TYPE_KEY_TYPE, (s) => { _type = null; });


            ResponseJson = json;

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new AvailableShirts();
        }

        public override void Perfom()
        {
            // Saves the last response JSON, which neither SetCurrentShirt nor AddAvailableShirt
            // updates.
            CustomPlayerPrefs.SetString("out.availableshirts", ResponseJson.ToString());
            CustomPlayerPrefs.Save();
        }

        public string GetNextShirt(string shirtId)
        {
            // Keys and Values come out in the same order, so index i pairs each id with its flag.
            List<string> shirtKeys = _shirtsList.Keys.ToList();
            List<bool> shirtValues = _shirtsList.Values.ToList();
            bool findCurrent = false;
            for (int i = 0; i < shirtKeys.Count; i++)
            {
                // This check comes before the id test, so the current shirt itself is never
                // returned as its own next. For example, with A opened, B locked and C opened,
                // starting from A gives C, and starting from C gives C.
                if (findCurrent && shirtValues[i])
                {
                    return shirtKeys[i];
                }

                if (shirtKeys[i] == shirtId)
                {
                    findCurrent = true;
                }
            }

            return shirtId;
        }

        public string GetPreviousShirt(string shirtId)
        {
            List<string> shirtKeys = _shirtsList.Keys.ToList();
            List<bool> shirtValues = _shirtsList.Values.ToList();
            bool findCurrent = false;
            // Mirror of GetNextShirt. With the same A, B, C example, starting from C gives A, and
            // starting from A gives A.
            for (int i = _shirtsList.Count - 1; i >= 0; i--)
            {
                if (findCurrent && shirtValues[i])
                {
                    return shirtKeys[i];
                }

                if (shirtKeys[i] == shirtId)
                {
                    findCurrent = true;
                }
            }

            return shirtId;
        }

        public bool IsUnlocked(string shirtId)
        {
            // Unknown ids count as locked.
            return _shirtsList.ContainsKey(shirtId) && _shirtsList[shirtId];
        }

        public void SetCurrentShirt(string currentShirtId)
        {
            _currentShirt = currentShirtId;
        }

        public void AddAvailableShirt(string id)
        {
            if (_shirtsList.ContainsKey(id))
            {
                _shirtsList[id] = true;
            }
            else
            {
                _shirtsList.Add(id, true);
            }
        }

        public string GetShirtName(string uid)
        {
            // Returns the same key constant whatever uid is passed.
            return (TYPE_KEY_NAME);
        }

        public string GetShirtDescription(string uid)
        {
            return (TYPE_KEY_DESCRIPTION);
        }
    }
}
