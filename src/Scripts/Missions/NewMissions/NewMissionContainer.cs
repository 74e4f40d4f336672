using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Missions.NewMissions
{
    /// <summary>
    /// Shows one quest or a list of quests: descriptions, progress and rewards, one line per quest.
    /// The popups call UpdateMissions every frame, so texts are written only when they change.
    /// </summary>
    public class NewMissionContainer : MonoBehaviour
    {
        [SerializeField]
        private Text _descriptionText;

        [SerializeField]
        private Text _progressText;

        [SerializeField]
        private Text _rewardText;

        public void UpdateMissions(Quest quest)
        {
            UpdateMissions(quest != null ? new List<Quest> { quest } : new List<Quest>());
        }

        public void UpdateMissions(List<Quest> quests)
        {
            SetText(_descriptionText, string.Join("\n", quests.Select(q => q.Description).ToArray()));
            SetText(_progressText, string.Join("\n", quests.Select(q => Mathf.Min(q.Progress, q.Target) + "/" + q.Target).ToArray()));
            SetText(_rewardText, string.Join("\n", quests.Select(q => q.Reward.ToString()).ToArray()));
        }

        private static void SetText(Text text, string value)
        {
            if (text != null && text.text != value)
            {
                text.text = value;
            }
        }
    }
}
