/*
 * Lists the raid prizes from the cached raidprizes response, one ToString line per prize, and
 * rebuilds the text every frame. Awake fills it once so it is set before the first frame.
 */
namespace Assets.Scripts.Popups
{
    using UnityEngine;
    using UnityEngine.UI;
    using Engine;
    using Game;
    using Game.Friends;
    using Raid;

    public class RaidPrizePopupController : MonoBehaviour
    {
        public Text Text;

        public void OkClick()
        {
			DestroyImmediate(gameObject);
		}

        public void Awake()
        {
            this.Update();
         }

        public void Update()
        {
            var prizes = (RaidPrizes)SimpleSingleton<GlobalManager>.Instance.Requests["raidprizes"];
            var text = string.Empty;
            foreach (RaidPrize prize in prizes.Prizes)
            {
                text += prize.ToString() + "\n";
            }
            Text.text = text;
        }
    }
}
