/*
 * Loads a faction's icon sprites from Resources/FactionIcons by lower-cased faction name. The
 * active variant adds an _on suffix.
 */
namespace Assets.Scripts.Engine
{
    using UnityEngine;

    public class HeroIconsStorage : UnitySingleton<HeroIconsStorage>
    {
        public Sprite GetHeroIcon(string faction)
        {
            return Resources.Load<Sprite>("FactionIcons/" + faction.ToLower());
        }

        public Sprite GetActiveHeroIcon(string faction)
        {
            return Resources.Load<Sprite>("FactionIcons/" + faction.ToLower() + "_on");
        }
    }
}
