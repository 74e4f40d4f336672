/*
 * Holds the queue of pending notifications shared with the message view, which dequeues them one
 * at a time. AddNotification needs non-null text and cuts anything over MAX_STRING_SIZE characters
 * to the first 150 plus "...", so a 200-character text becomes 153 characters; the type and extra
 * time go into the item.
 */
using System.Collections.Generic;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Popups;
using Assets.Scripts.Game.Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Scripts.Utils;

namespace Assets.Scripts.Game
{
    public class InstantNotificationMessageCenter : SimpleSingleton<InstantNotificationMessageCenter> 
    {
    	private Queue<InstantNotificationItem> _notifications = new Queue<InstantNotificationItem>();

    	public Queue<InstantNotificationItem> Notifications
    	{
    		get { return _notifications; }
    	}

        public enum InstantNotificationType
        {
            Default,
            System,
        };

        public const int MAX_STRING_SIZE = 150;

    	public void AddNotification(string notification, InstantNotificationType type = InstantNotificationType.Default, float addTime = 0)
    	{
    	    var item = new InstantNotificationItem();
            //если сообщение слишком длинное - обрубаем его
    	    var msg = notification.Length <= MAX_STRING_SIZE ? notification : notification.Remove(MAX_STRING_SIZE) + "...";

    	    item.Init(msg, type, addTime);
    		Notifications.Enqueue(item);
    	}

    	void Start () 
        {

    	}
    	
    	void Update () 
        {
            
    	}
    }
}
