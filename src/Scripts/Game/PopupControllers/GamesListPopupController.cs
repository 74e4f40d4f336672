/*
 * Lists lobby rooms that have exactly two players, one "Duel" item per room, stacked vertically
 * inside ContentNode. Start subscribes to RoomListUpdated and draws the list stored under
 * "out.getrooms". On each update, ManagePrefabs grows the pool of child items to match the stored
 * list and hides them all. UpdateRooms then shows, fills and places one child per two-player room
 * in the event's data. OnDestroy removes the subscription so no update reaches a destroyed object.
 */
using UnityEngine;
using Assets.Scripts.Popups;
using Assets.Scripts.Engine;
using Assets.Scripts.Localization;
using Assets.Scripts.Game.Data.Lobby;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Data;
using Assets.Dependencies;

namespace Assets.Scripts.Game.PopupControllers
{
    public class GamesListPopupController : MonoBehaviour, IClosablePopup
    {
        public GameObject ContentNode;

        public void Close()
        {
            DestroyImmediate(gameObject);
        }

        private void Start()
        {
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.RoomListUpdated, UpdateRooms);
            UpdateRooms(new CustomObject((RoomList)GlobalManager.Instance.Requests["out.getrooms"]));
        }

        private void OnDestroy()
        {
            GlobalRoot.Instance.EventsManager.Unsubscribe(EventTypes.RoomListUpdated, UpdateRooms);
        }

        /// <summary>
        /// The number of items needed comes from the stored request, not from the event data.
        /// UpdateRooms therefore expects the event's list to contain no more two-player rooms than
        /// this count.
        /// </summary>
        private void ManagePrefabs()
        {
            RoomList list = (RoomList)GlobalManager.Instance.Requests["out.getrooms"];
            int needCount = 0;
            foreach (LobbyRoom room in list.Rooms)
            {
                if (room.Players.Count == 2)
                {
                    ++needCount;
                }
            }
            if (ContentNode.transform.childCount != needCount)
            {
                // Only creates the shortfall. When there are more children than needed, none are
                // destroyed; the extras just stay hidden by the loop below.
                for (int i = needCount - ContentNode.transform.childCount; i > 0; --i)
                {
                    GameObject newRoom = Instantiate(SimpleSingleton<ResourceLoader>.Instance.LoadDpiSensitive<GameObject>("Duel"));
                    if (newRoom != null)
                    {
                        newRoom.transform.parent = ContentNode.transform;
                        newRoom.transform.localScale = Vector3.one;
                    }
                }
            }

            // Every item is hidden here, so UpdateRooms shows only the ones it fills.
            for (int i = 0; i < ContentNode.transform.childCount; ++i)
            {
                ContentNode.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        public void UpdateRooms(CustomObject userData)
        {
            if (ContentNode == null)
            {
                return;
            }

            ManagePrefabs();

            RoomList data = userData.GetValue<RoomList>();
            // Each item is placed by its centre: half its height is subtracted before placing it
            // and half after. Example: with SizeY 100, the first item sits at -65 and the next at
            // -165.
            float currentY = -15.0f;

            int i = 0;
            foreach (LobbyRoom room in data.Rooms)
            {
                if (room.Players.Count == 2)
                {
                    GameContent gameContent = ContentNode.transform.GetChild(i).GetComponent<GameContent>();
                    ContentNode.transform.GetChild(i).gameObject.SetActive(true);
                    gameContent.Init(room);
                    currentY -= (gameContent.SizeY / 2.0f);
                    ContentNode.transform.GetChild(i).transform.localPosition = new Vector3(0.0f, currentY, 0.0f);
                    currentY -= (gameContent.SizeY / 2.0f);
                    ++i;
                }
            }
            // The content height is the distance reached plus a 30-unit margin. For one item 100
            // tall, that is |-115 - 30| = 145.
            ContentNode.GetComponent<RectTransform>().sizeDelta = new Vector2(ContentNode.GetComponent<RectTransform>().sizeDelta.x, Mathf.Abs(currentY - 30.0f));
        }

        public void Update()
        {
            // Pressing outside the popup closes it.
            PopupUpdater.CheckPressOutOfBounds(Close);
        }

        public void CloseRequest()
        {
            DestroyImmediate(gameObject);
        }
    }
}
