/*
 * Holds the Canvas on this object, cached in Awake, and exposes two serialized GameObjects, one
 * for the main view and one for the chat, through read-only properties.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Friends
{
    public class ChatBlockCanvas : MonoBehaviour 
    {
        [SerializeField]
        private GameObject _blockMainCollider;
        [SerializeField]
        private GameObject _blockChatCollider;

        public Canvas Canvas { get; private set; }

        
        void Awake()
        {
            // Canvas is null until Awake runs, and stays null if there is no Canvas component on
            // this object.
            Canvas = GetComponent<Canvas>();
        }


        public GameObject BlockMainCollider
        {
            get { return _blockMainCollider; }
        }
        public GameObject BlockChatCollider
        {
            get { return _blockChatCollider; }
        }

    }
}
