/*
 * Signs in as a guest, closes the first visit's missions popup, then reaches the lore's history
 * popup through the lore and history buttons and closes it with its own close button.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Missions.NewMissions;
using Assets.Scripts.Popups;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Popups whose prefabs held what the user clicks: the lore's history.</summary>
    public class PopupTests : ClientTest
    {
        [Fact]
        public void TheLoresHistoryIsOpenedAndClosedLikeTheOtherPopups()
        {
            SignInAsGuest();
            Assert.True(RunUntil(() => Object.FindObjectOfType<NewMissionsListPopup>() != null, 10f));
            Player.Player.Click("MissionsListPopup(Clone)/CloseButton");

            Player.Player.Click("_loreButton");
            Player.Player.Click("_historyButton");
            Assert.True(RunUntil(() => Find("HistoryPopup(Clone)") != null, 5f));
            Player.Player.Click("HistoryPopup(Clone)/CloseButton");

            Assert.True(RunUntil(() => Find("HistoryPopup(Clone)") == null, 5f));
            // A count of zero means the popup controller has dropped the history popup as well,
            // not only the scene.
            Assert.Equal(0, SimpleSingleton<PopupController>.Instance.Count);
        }
    }
}
