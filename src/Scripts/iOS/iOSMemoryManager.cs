/*
 * Init creates a GameObject named "iOSMemoryManager" that carries this component and survives
 * scene loads. ReceivedMemoryWarning unloads unused assets. Each call to Init creates another such
 * object.
 */
using UnityEngine;

namespace Assets.Scripts.iOS
{
    public class iOSMemoryManager : MonoBehaviour
    {
        public static void Init()
        {
            GameObject iOSMemoryManagerGameObject = new GameObject("iOSMemoryManager");
            iOSMemoryManagerGameObject.AddComponent<iOSMemoryManager>();
            DontDestroyOnLoad(iOSMemoryManagerGameObject);
        }

        public void ReceivedMemoryWarning(string message)
        {
            Resources.UnloadUnusedAssets();
        }
    }
}
