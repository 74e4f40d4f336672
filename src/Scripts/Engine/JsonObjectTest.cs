/*
 * Reads every JSON TextAsset under Resources/jsontest when the component awakes. Each one is
 * parsed into a JSONObject and written back, pretty-printed, to OutputDirectory as
 * name_output.json.
 */
using System.IO;

using UnityEngine;

namespace Assets.Scripts.Engine
{
    public class JsonObjectTest : MonoBehaviour
    {
        #region Constants



        public const string TESTS_DIRECTORY = "jsontest/";

        #endregion




        #region Properties

        /// <summary>
        /// Set in the Inspector. It needs a trailing slash, because file names are appended to it
        /// directly.
        /// </summary>
        public string OutputDirectory = "D:/tests/";

        #endregion

        #region Lifecycle methods

        private void Awake()
        {
            Directory.CreateDirectory(OutputDirectory);

            foreach (TextAsset textAsset in Resources.LoadAll<TextAsset>(TESTS_DIRECTORY))
            {
                JSONObject json = new JSONObject(textAsset.text, -2, false, false);

                string newJsonContent = json.ToString(true);

                File.WriteAllText(OutputDirectory + textAsset.name + "_output.json", newJsonContent);
            }
        }

        #endregion
    }
}
