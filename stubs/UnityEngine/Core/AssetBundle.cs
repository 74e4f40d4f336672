// Stand-in for Unity's UnityEngine.AssetBundle and AssetBundleManifest: the bundle file format belongs to the engine, so no downloaded file opens as a bundle here.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        private AssetBundle()
        {
        }

        /// <summary>Null, with an error in the log, as Unity answers data that is not a bundle it can read.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            Debug.LogError("AssetBundle.LoadFromMemory: the data (" + (binary == null ? 0 : binary.Length) + " bytes) is not an asset bundle this player can read.");
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            Object asset;
            return _assets.TryGetValue(name ?? "", out asset) ? asset as T : null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in _assets.Values)
                {
                    Object.DestroyImmediate(asset);
                }
            }
            _assets.Clear();
            Object.DestroyImmediate(this);
        }
    }

    public class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, string[]> _dependencies = new Dictionary<string, string[]>();

        public string[] GetAllDependencies(string assetBundleName)
        {
            string[] dependencies;
            return _dependencies.TryGetValue(assetBundleName ?? "", out dependencies) ? (string[])dependencies.Clone() : new string[0];
        }
    }
}
