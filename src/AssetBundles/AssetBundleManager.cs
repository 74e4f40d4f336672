using System.Collections.Generic;
using Assets.Scripts.Log;
using UnityEngine;
using UnityEngine.Networking;

namespace AssetBundles
{
	/// <summary>
	/// Downloads asset bundles from the source URL, keeps the loaded ones with a reference count and
	/// records download errors by bundle name. The manifest bundle (named after the platform) must be
	/// loaded first: it lists the dependencies of every bundle. The component on its own object drives
	/// the downloads and the load operations each frame.
	/// </summary>
	public class AssetBundleManager : MonoBehaviour
	{
		public delegate void AssetBundleLoadedDelegate(string assetBundleName);

		private const string MANIFEST_ASSET_NAME = "AssetBundleManifest";
		private const float BYTES_IN_MEGABYTE = 1024f * 1024f;

		private static string s_BaseDownloadingURL = string.Empty;
		private static AssetBundleManifest s_AssetBundleManifest;
		private static AssetBundleManager s_Driver;

		private static readonly Dictionary<string, LoadedAssetBundle> s_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
		private static readonly Dictionary<string, WWW> s_DownloadingWWWs = new Dictionary<string, WWW>();
		private static readonly Dictionary<string, string> s_DownloadingErrors = new Dictionary<string, string>();
		private static readonly Dictionary<string, string[]> s_Dependencies = new Dictionary<string, string[]>();
		private static readonly Dictionary<string, float> s_Sizes = new Dictionary<string, float>();
		private static readonly Dictionary<string, UnityWebRequest> s_SizeRequests = new Dictionary<string, UnityWebRequest>();
		private static readonly List<AssetBundleLoadOperation> s_InProgressOperations = new List<AssetBundleLoadOperation>();

		/// <summary>
		/// When set, RequestAssetBundle loads only the named bundle and GetLoadedAssetBundle does not
		/// wait for dependencies; the caller requests them itself from the manifest.
		/// </summary>
		public static bool DoNotResolveDependencies { get; set; }

		public static string BaseDownloadingURL
		{
			get { return s_BaseDownloadingURL; }
		}

		public static AssetBundleManifest AssetBundleManifestObject
		{
			get { return s_AssetBundleManifest; }
			set { s_AssetBundleManifest = value; }
		}

		/// <summary>
		/// Bundles are looked up under url/platform/; an empty url leaves no source, so every request
		/// fails with an error.
		/// </summary>
		public static void SetSourceAssetBundleURL(string absolutePath)
		{
			if (string.IsNullOrEmpty(absolutePath))
			{
				s_BaseDownloadingURL = string.Empty;
				return;
			}

			if (!absolutePath.EndsWith("/"))
				absolutePath += "/";

			s_BaseDownloadingURL = absolutePath + GetPlatformName() + "/";
		}

		public static string GetManifestAssetBundleName()
		{
			return GetPlatformName();
		}

		public static bool Initialized()
		{
			return s_AssetBundleManifest != null;
		}

		/// <summary>
		/// Starts loading the manifest bundle and returns the operation to wait for, or null when the
		/// manifest is already there or cannot be requested (the error is then recorded).
		/// </summary>
		public static AssetBundleLoadManifestOperation Initialize()
		{
			if (Initialized())
				return null;

			EnsureDriver();

			string manifestName = GetManifestAssetBundleName();
			if (!LoadAssetBundleInternal(manifestName))
				return null;

			var operation = new AssetBundleLoadManifestOperation(manifestName, MANIFEST_ASSET_NAME);
			s_InProgressOperations.Add(operation);
			return operation;
		}

		public static bool IsLoadingStartedForAssetBundle(string assetBundleName)
		{
			return s_DownloadingWWWs.ContainsKey(assetBundleName);
		}

		public static bool AnyErrorsForBundle(string assetBundleName)
		{
			return s_DownloadingErrors.ContainsKey(assetBundleName);
		}

		public static void CleanErrorsForBundle(string assetBundleName)
		{
			s_DownloadingErrors.Remove(assetBundleName);
		}

		public static void SetDownloadingError(string assetBundleName, string error)
		{
			ScLogger.E("[AssetBundleManager] " + assetBundleName + ": " + error, ScLogger.ModuleType.Unknown);
			s_DownloadingErrors[assetBundleName] = error;
		}

		/// <summary>
		/// Loads the bundle (and, unless DoNotResolveDependencies, the bundles it depends on). A bundle
		/// already loaded only gains a reference.
		/// </summary>
		public static void RequestAssetBundle(string assetBundleName)
		{
			EnsureDriver();

			bool alreadyThere = LoadAssetBundleInternal(assetBundleName) == false;
			if (!alreadyThere && !DoNotResolveDependencies)
				LoadDependencies(assetBundleName);
		}

		/// <summary>
		/// The bundle once it and its dependencies are loaded; null while loading or after an error,
		/// which comes back in error.
		/// </summary>
		public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
		{
			if (s_DownloadingErrors.TryGetValue(assetBundleName, out error))
				return null;

			LoadedAssetBundle bundle;
			s_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
			if (bundle == null)
				return null;

			string[] dependencies;
			if (DoNotResolveDependencies || !s_Dependencies.TryGetValue(assetBundleName, out dependencies))
				return bundle;

			foreach (string dependency in dependencies)
			{
				if (s_DownloadingErrors.TryGetValue(dependency, out error))
					return bundle;

				LoadedAssetBundle dependentBundle;
				s_LoadedAssetBundles.TryGetValue(dependency, out dependentBundle);
				if (dependentBundle == null)
					return null;
			}

			return bundle;
		}

		/// <summary>
		/// Asks the server for the bundle's size (a HEAD request), so pending megabytes can be shown
		/// before the download starts.
		/// </summary>
		public static void RetreiveSizeForAssetBundle(string assetBundleName)
		{
			if (string.IsNullOrEmpty(s_BaseDownloadingURL) || s_Sizes.ContainsKey(assetBundleName) || s_SizeRequests.ContainsKey(assetBundleName))
				return;

			EnsureDriver();

			var request = new UnityWebRequest(s_BaseDownloadingURL + assetBundleName, "HEAD");
			request.SendWebRequest();
			s_SizeRequests.Add(assetBundleName, request);
		}

		/// <summary>
		/// Size in megabytes; 0 while unknown.
		/// </summary>
		public static float GetSizeForAssetBundle(string assetBundleName)
		{
			float size;
			return s_Sizes.TryGetValue(assetBundleName, out size) ? size : 0f;
		}

		public static float GetProgressForAssetBundle(string assetBundleName)
		{
			if (s_LoadedAssetBundles.ContainsKey(assetBundleName))
				return 1f;

			WWW download;
			if (s_DownloadingWWWs.TryGetValue(assetBundleName, out download))
				return download.progress;

			return 0f;
		}

		/// <summary>
		/// Takes an asset from a loaded bundle at once; null if the bundle is not loaded or lacks it.
		/// </summary>
		public static T LoadAsset<T>(string assetBundleName, string assetName, bool logIfMissing) where T : Object
		{
			string error;
			LoadedAssetBundle bundle = GetLoadedAssetBundle(assetBundleName, out error);
			if (bundle == null)
			{
				if (logIfMissing)
					ScLogger.E("[AssetBundleManager] bundle " + assetBundleName + " is not loaded" + (string.IsNullOrEmpty(error) ? string.Empty : ": " + error), ScLogger.ModuleType.Unknown);
				return null;
			}

			T asset = bundle.m_AssetBundle.LoadAsset<T>(assetName);
			if (asset == null && logIfMissing)
				ScLogger.E("[AssetBundleManager] no " + assetName + " in " + assetBundleName, ScLogger.ModuleType.Unknown);
			return asset;
		}

		/// <summary>
		/// Drops one reference to the bundle (and to its dependencies); the bundle is unloaded when no
		/// reference is left.
		/// </summary>
		public static void UnloadAssetBundle(string assetBundleName, bool unloadAllLoadedObjects)
		{
			UnloadAssetBundleInternal(assetBundleName, unloadAllLoadedObjects);

			string[] dependencies;
			if (s_Dependencies.TryGetValue(assetBundleName, out dependencies))
			{
				foreach (string dependency in dependencies)
					UnloadAssetBundleInternal(dependency, unloadAllLoadedObjects);
				s_Dependencies.Remove(assetBundleName);
			}
		}

		private static string GetPlatformName()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
					return "Android";
				case RuntimePlatform.IPhonePlayer:
					return "iOS";
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.OSXEditor:
					return "OSX";
				case RuntimePlatform.LinuxPlayer:
				case RuntimePlatform.LinuxEditor:
					return "Linux";
				default:
					return "Windows";
			}
		}

		private static void EnsureDriver()
		{
			if (s_Driver != null)
				return;

			var go = new GameObject("AssetBundleManager");
			DontDestroyOnLoad(go);
			s_Driver = go.AddComponent<AssetBundleManager>();
		}

		/// <summary>
		/// True when a download was started; false when the bundle is already loaded, already coming,
		/// or has no source (then the error is recorded).
		/// </summary>
		private static bool LoadAssetBundleInternal(string assetBundleName)
		{
			LoadedAssetBundle bundle;
			if (s_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle))
			{
				bundle.m_ReferencedCount++;
				return false;
			}

			if (s_DownloadingWWWs.ContainsKey(assetBundleName))
				return false;

			if (string.IsNullOrEmpty(s_BaseDownloadingURL))
			{
				SetDownloadingError(assetBundleName, "No asset bundle source URL is set");
				return false;
			}

			s_DownloadingWWWs.Add(assetBundleName, new WWW(s_BaseDownloadingURL + assetBundleName));
			return true;
		}

		private static void LoadDependencies(string assetBundleName)
		{
			if (s_AssetBundleManifest == null)
			{
				ScLogger.E("[AssetBundleManager] Initialize() must be called before " + assetBundleName + " is requested", ScLogger.ModuleType.Unknown);
				return;
			}

			string[] dependencies = s_AssetBundleManifest.GetAllDependencies(assetBundleName);
			if (dependencies.Length == 0)
				return;

			s_Dependencies[assetBundleName] = dependencies;
			foreach (string dependency in dependencies)
				LoadAssetBundleInternal(dependency);
		}

		private static void UnloadAssetBundleInternal(string assetBundleName, bool unloadAllLoadedObjects)
		{
			LoadedAssetBundle bundle;
			if (!s_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle))
				return;

			if (--bundle.m_ReferencedCount == 0)
			{
				bundle.m_AssetBundle.Unload(unloadAllLoadedObjects);
				s_LoadedAssetBundles.Remove(assetBundleName);
			}
		}

		private void Update()
		{
			UpdateSizeRequests();
			UpdateDownloads();

			for (int i = 0; i < s_InProgressOperations.Count;)
			{
				if (!s_InProgressOperations[i].Update())
					s_InProgressOperations.RemoveAt(i);
				else
					i++;
			}
		}

		private static void UpdateSizeRequests()
		{
			if (s_SizeRequests.Count == 0)
				return;

			var finished = new List<string>();
			foreach (KeyValuePair<string, UnityWebRequest> pair in s_SizeRequests)
			{
				if (!pair.Value.isDone)
					continue;

				long length;
				if (string.IsNullOrEmpty(pair.Value.error) && long.TryParse(pair.Value.GetResponseHeader("Content-Length"), out length))
					s_Sizes[pair.Key] = length / BYTES_IN_MEGABYTE;
				finished.Add(pair.Key);
			}

			foreach (string name in finished)
			{
				s_SizeRequests[name].Dispose();
				s_SizeRequests.Remove(name);
			}
		}

		private static void UpdateDownloads()
		{
			if (s_DownloadingWWWs.Count == 0)
				return;

			var finished = new List<string>();
			foreach (KeyValuePair<string, WWW> pair in s_DownloadingWWWs)
			{
				WWW download = pair.Value;
				if (!download.isDone)
					continue;

				finished.Add(pair.Key);
				if (!string.IsNullOrEmpty(download.error))
				{
					SetDownloadingError(pair.Key, "Failed downloading bundle " + pair.Key + " from " + download.url + ": " + download.error);
					continue;
				}

				byte[] bytes = download.bytes;
				if (!s_Sizes.ContainsKey(pair.Key) && bytes != null)
					s_Sizes[pair.Key] = bytes.Length / BYTES_IN_MEGABYTE;

				AssetBundle assetBundle = AssetBundle.LoadFromMemory(bytes);
				if (assetBundle == null)
				{
					SetDownloadingError(pair.Key, pair.Key + " is not a valid asset bundle.");
					continue;
				}

				s_LoadedAssetBundles.Add(pair.Key, new LoadedAssetBundle(assetBundle));
			}

			foreach (string name in finished)
			{
				s_DownloadingWWWs[name].Dispose();
				s_DownloadingWWWs.Remove(name);
			}
		}
	}
}
