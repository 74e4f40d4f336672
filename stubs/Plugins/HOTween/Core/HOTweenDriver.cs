// Stand-in for the HOTween plug-in (Holoville.HOTween.Core): the hidden "HOTween" object that advances the tweens every frame.
using UnityEngine;

namespace Holoville.HOTween.Core
{
    /// <summary>Made with the first tween on an object kept across scene loads; each frame it advances the live tweens by Time.deltaTime.</summary>
    internal sealed class HOTweenDriver : MonoBehaviour
    {
        private static HOTweenDriver _instance;

        /// <summary>Makes the driver object unless it is there (it is made again after an engine reset destroyed it).</summary>
        internal static void Ensure()
        {
            if (_instance != null)
            {
                return;
            }
            GameObject holder = new GameObject("HOTween");
            Object.DontDestroyOnLoad(holder);
            _instance = holder.AddComponent<HOTweenDriver>();
        }

        private void Update()
        {
            HOTween.Update(Time.deltaTime);
        }

        private void OnDestroy()
        {
            if (ReferenceEquals(_instance, this))
            {
                _instance = null;
                HOTween.Clear();
            }
        }
    }
}
