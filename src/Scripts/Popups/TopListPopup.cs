/*
 * Shows up to MAX_COUNT players from the leaderboard held in GlobalManager's "out.leaderboard"
 * request. OnConstruct builds all MAX_COUNT rows once and asks the server for the leaderboard. It
 * then fills the rows from the data already stored and subscribes to TopListUpdated, so each later
 * update refills the same rows. OnDestruct removes that subscription.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.UI.SceneContollers.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
    /// <summary>
    /// Основа по отображению топа игроков с параметрами.
    /// </summary>
    public class TopListPopup : PopupSceneRoot, IClosablePopup
    {
        /// <summary>
        /// Трансформ на котором стоит скролл.
        /// </summary>
        public RectTransform TopListContentParent;

        /// <summary>
        /// Массив всех элементов.
        /// </summary>
        private List<TopListItem> _items = new List<TopListItem>();

        protected override void OnConstruct()
        {
            base.OnConstruct();

            //Инициализируем элементы списка

            for (int n = 0; n < MAX_COUNT; n++)
            {
                // Rows are created once and reused on each refresh. UpdateLeaderboard indexes
                // _items from 0 to MAX_COUNT - 1, so this loop must create that many.
                GameObject instance = Instantiate(SimpleSingleton<ResourceLoader>.Instance.LoadDpiSensitive<GameObject>("TopListItem"));

                instance.transform.SetParent(TopListContentParent, false);
                TopListItem item = instance.GetComponent<TopListItem>();
        

                _items.Add(item);
            }

            // This only sends the request. UpdateLeaderboard, called right after, fills the rows
            // from whatever data is already stored.
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RequestLeaderboard(MAX_COUNT);
            UpdateLeaderboard();

            EventsManager.Subscribe(EventTypes.TopListUpdated, LeaderboardChanged);
        }

        protected override void OnDestruct()
        {
            base.OnDestruct();

            EventsManager.Unsubscribe(EventTypes.TopListUpdated, LeaderboardChanged);
        }

        /// <summary>
        /// Заполнение списка полученными данными.
        /// </summary>
        public void UpdateLeaderboard()
        {
            LeaderBoard leaderBoard = (LeaderBoard)GlobalManager.Instance.Requests["out.leaderboard"];
            
            float Y = 0;
            float X = 0;

            //Заполняем данные

            for (int n = 0; n < MAX_COUNT; n++)
            {
                // Rows beyond the received count are hidden, not destroyed, so a later and longer
                // list can reuse them.
                if (n >= leaderBoard.UserStateList.Count)
                {
                    _items[n].gameObject.SetActive(false);
                    continue;
                }

                // Y moves down half a row before a row is placed and half a row after, so each
                // anchored position is the row's center. With SizeY 120, rows sit at -60 and -180,
                // and two rows leave Y at -240.
                Y -= _items[n].SizeY / 2 ;
                X = Mathf.Max(X, _items[n].SizeX);

                _items[n].gameObject.SetActive(true);
                _items[n].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, Y);
                _items[n].UpdateInfo(leaderBoard.UserStateList[n].Rank, n + 1, leaderBoard.UserStateList[n].Name);

                Y -= _items[n].SizeY / 2;                        
            }

            //Растягиваем список.
            TopListContentParent.sizeDelta = new Vector2(X, Mathf.Abs(Y));
        }

        private void LeaderboardChanged(CustomObject obj)
        {
            UpdateLeaderboard();
        }

        public void CloseRequest()
        {
            ClosePopup();
        }

        /// <summary>
        /// Максимальное количество игроков в таблице
        /// </summary>
        public const int MAX_COUNT = 100;
    }
}
