using System.Collections.Generic;

namespace Assets.Scripts.Game.Data.DailyQuests
{
    /// <summary>
    /// Daily missions for the missions list popup.
    /// </summary>
    public interface IDailyQuestsProvider : IQuestsProvider
    {
        List<Quest> DailyFinishedQuests { get; }
        List<Quest> NotShownDailyQuests { get; }
    }
}
