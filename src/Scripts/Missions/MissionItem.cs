using Assets.Dependencies;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Data;
using Assets.Scripts.UI.Core.ButtonCommands;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Missions
{
    /// <summary>
    /// One mission in a missions list, showing its mission; its change button asks for another
    /// mission in its place.
    /// </summary>
    public class MissionItem : MonoBehaviour
    {
        public Button ChangeButton;
        public Text Description;

        public Quest CurrentMission { get; set; }

        private void Awake()
        {
            ChangeButton.onClick.AddListener(() => GlobalRoot.Instance.ButtonCommandsStorage.Execute(ButtonCommandTypes.ChangeQuests, new CustomObject(this)));
        }
    }
}
