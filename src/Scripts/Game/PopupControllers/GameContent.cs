using Assets.Scripts.Game.Data.Lobby;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.PopupControllers
{
    /// <summary>
    /// One row of the running games list: the two players' names and a button to watch the game.
    /// </summary>
    public class GameContent : MonoBehaviour
    {
        public Text FirstPlayerName;
        public Text SecondPlayerName;
        public Button SpectateButton;
        public float SizeY = 60f;

        private LobbyRoom _room;

        public void Init(LobbyRoom room)
        {
            _room = room;
            FirstPlayerName.text = room.Players.Count > 0 ? room.Players[0].Name : string.Empty;
            SecondPlayerName.text = room.Players.Count > 1 ? room.Players[1].Name : string.Empty;
        }

        /// <summary>
        /// Joins the room as a spectator of its first player.
        /// </summary>
        public void SpectateClick()
        {
            if (_room == null || _room.Players.Count == 0)
            {
                return;
            }
            MainMenuManager.Instance.JoinLobby(_room.RoomId, _room.Players[0].Uid);
        }
    }
}
