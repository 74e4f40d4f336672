using System.Collections.Generic;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// Queue of the state changes waiting to be shown, in the order they were added. GetNextItem
    /// only looks at the head; ClearNextItem removes it.
    /// </summary>
    public class UserStateModificationItemsStorage : UnitySingleton<UserStateModificationItemsStorage>
    {
        private readonly Queue<UserStateModificationItem> _items = new Queue<UserStateModificationItem>();

        public void AddItem(UserStateModificationItem item)
        {
            if (item != null)
            {
                _items.Enqueue(item);
            }
        }

        public bool HasItems()
        {
            return _items.Count > 0;
        }

        /// <summary>
        /// Null when the queue is empty.
        /// </summary>
        public UserStateModificationItem GetNextItem()
        {
            return _items.Count > 0 ? _items.Peek() : null;
        }

        public void ClearNextItem()
        {
            if (_items.Count > 0)
            {
                _items.Dequeue();
            }
        }
    }
}
