using System.Collections.Generic;

namespace Assets.Scripts.Game.Data.DailyQuests
{
    /// <summary>
    /// One-off missions for the mission info popup.
    /// </summary>
    public interface INewQuestsProvider : IQuestsProvider
    {
        List<Quest> NewFinishedQuests { get; }
        List<Quest> NotShownNewQuests { get; }
    }
}
