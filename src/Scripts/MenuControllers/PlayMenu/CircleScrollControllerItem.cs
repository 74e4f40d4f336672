using UnityEngine;

namespace Assets.Scripts.MenuControllers.PlayMenu
{
    /// <summary>
    /// An entry of a circular menu scroll: told when it becomes (or stops being) the centred one, and
    /// when it is clicked.
    /// </summary>
    public abstract class CircleScrollControllerItem : MonoBehaviour
    {
        public abstract void IsSelected(bool value);

        public abstract void OnClick();
    }
}
