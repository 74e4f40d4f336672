namespace Assets.Scripts.Game.Data
{
    public static class CardUtils
    {
        /// <summary>
        /// Looks the id up among the cards first and then among the hero skills; null when neither
        /// loaded list knows it.
        /// </summary>
        public static ICard FindCardById(this string stringId)
        {
            if (string.IsNullOrEmpty(stringId))
            {
                return null;
            }
            if (AvailableCards.Instance != null)
            {
                CompressedCard card = AvailableCards.Instance.FindCardById(stringId);
                if (card != null)
                {
                    return card;
                }
            }
            if (AvailableHeroSkills.Instance != null)
            {
                return AvailableHeroSkills.Instance.FindSkillById(stringId);
            }
            return null;
        }
    }
}
