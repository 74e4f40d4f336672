using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// Sits on the popup child that animates one kind of state change and fills it from the item
    /// being shown.
    /// </summary>
    public class BaseGameObjectModificationController : MonoBehaviour
    {
        public Text ValueText;

        public virtual void Init(UserStateModificationItem item)
        {
            if (ValueText != null)
            {
                ValueText.text = item.ValueText;
            }
        }
    }
}
