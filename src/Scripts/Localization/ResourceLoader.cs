using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Localization
{
    /// <summary>
    /// Loads UI prefabs from Resources, taking the high-density variant from HighDpi/ on screens of
    /// at least HighDpi dots per inch when there is one.
    /// </summary>
    public class ResourceLoader : SimpleSingleton<ResourceLoader>
    {
        private const float HighDpi = 200f;
        private const string HighDpiFolder = "HighDpi/";

        public T LoadDpiSensitive<T>(string path) where T : Object
        {
            if (Screen.dpi >= HighDpi)
            {
                var highDpiResource = Resources.Load<T>(HighDpiFolder + path);
                if (highDpiResource != null)
                {
                    return highDpiResource;
                }
            }

            return Resources.Load<T>(path);
        }
    }
}
