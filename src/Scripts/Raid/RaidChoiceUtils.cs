using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Raid
{
    /// <summary>
    /// Resolves the uids the raid choice replies carry: a card, a hero skill (module) or one of the
    /// player's heroes.
    /// </summary>
    public static class RaidChoiceUtils
    {
        /// <summary>
        /// Cards are tried first, then hero skills, then heroes; null when nothing loaded so far has
        /// this uid.
        /// </summary>
        public static IResponse GetObjectByUid(string uid)
        {
            if (string.IsNullOrEmpty(uid))
            {
                return null;
            }

            if (AvailableCards.Instance != null)
            {
                CompressedCard card = AvailableCards.Instance.FindCardById(uid);
                if (card != null)
                {
                    return card;
                }
            }

            if (AvailableHeroSkills.Instance != null)
            {
                HeroSkill skill = AvailableHeroSkills.Instance.FindSkillById(uid);
                if (skill != null)
                {
                    return skill;
                }
            }

            AvailableHeroes heroes = GlobalManager.Instance.Requests["out.myheroes"] as AvailableHeroes;
            if (heroes != null && heroes.HeroesList != null)
            {
                return heroes.FindById(uid);
            }

            return null;
        }
    }
}
