using Assets.Scripts.Game.Friends;

using UnityEngine;

namespace Assets.Scripts.Game.Notifications
{
    /// <summary>
    /// Holds no behaviour of its own; empty Unity callbacks still cost a call each frame.
    /// </summary>
    public class QuestNotification : NotificationItem
    {
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
