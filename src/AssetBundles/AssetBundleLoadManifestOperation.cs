using UnityEngine;

namespace AssetBundles
{
	/// <summary>
	/// Waits for the manifest bundle and hands its AssetBundleManifest to the manager. It ends when the
	/// manifest is read or the download failed.
	/// </summary>
	public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
	{
		private readonly string m_AssetBundleName;
		private readonly string m_AssetName;
		private bool m_Done;

		public AssetBundleLoadManifestOperation(string bundleName, string assetName)
		{
			m_AssetBundleName = bundleName;
			m_AssetName = assetName;
		}

		public override bool Update()
		{
			if (m_Done)
				return false;

			string error;
			LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out error);
			if (!string.IsNullOrEmpty(error))
			{
				m_Done = true;
				return false;
			}

			if (bundle == null)
				return true;

			AssetBundleManifest manifest = bundle.m_AssetBundle.LoadAsset<AssetBundleManifest>(m_AssetName);
			if (manifest == null)
			{
				AssetBundleManager.SetDownloadingError(m_AssetBundleName, "No " + m_AssetName + " in " + m_AssetBundleName);
			}
			else
			{
				AssetBundleManager.AssetBundleManifestObject = manifest;
			}
			m_Done = true;
			return false;
		}

		public override bool IsDone()
		{
			return m_Done;
		}
	}
}
