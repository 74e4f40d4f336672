using System.Collections;

namespace Assets.Scripts.AssetManagement
{
    /// <summary>
    /// An operation the AssetManager queue runs as a coroutine on itself.
    /// </summary>
    public interface IAssetManagerAsyncOperation
    {
        IEnumerator Coroutine(AssetManager assetManager);
    }
}
