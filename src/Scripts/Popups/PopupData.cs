/*
 * Plain carriers for popup parameters. Each subclass of the empty PopupData base takes its values
 * in the constructor and exposes them through properties with private setters, so outside code
 * cannot change them afterwards. NotificationPopupData defaults its link to an empty string.
 */
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Popups
{
	public class PopupData
	{
		public PopupData()
		{
		}
	}

	public class HeroInfoPopupData : PopupData
	{
		public HeroInfoPopupData(Hero hero)
		{
			Hero = hero;
		}

		public Hero Hero { get; private set; }
	}

	public class NotificationPopupData : PopupData
	{
		public NotificationPopupData(string text, string link = "")
		{
			Text = text;
			Link = link;
		}

		public string Text { get; private set; }
		public string Link { get; private set; }
	}



	public class PlanetCapturedPopupData : PopupData
	{
		public PlanetCapturedPopupData(RewardCollection current, RewardCollection bonus)
		{
            CurrentReward = current;
            BonusReward = bonus;
		}
        public RewardCollection CurrentReward { get; private set; }
        public RewardCollection BonusReward { get; private set; }
	}

    public class TextPopupData : PopupData
    {
        public TextPopupData(string text)
        {
            Text = text;
        }
        public string Text { get; private set; }
    }

}
