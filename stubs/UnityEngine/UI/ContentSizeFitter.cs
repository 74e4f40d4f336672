// Stand-in for Unity's UnityEngine.UI.ContentSizeFitter: holds its fit modes; no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        protected ContentSizeFitter()
        {
        }

    }
}
