/*
 * Entity-info component with the tag "affected"; all other behaviour comes from
 * GameObjectEntityInfo.
 */
using UnityEngine;

namespace Assets.Scripts.Effects
{
    public class AffectedEntityInfo : GameObjectEntityInfo
    {
        public const string TAG = "affected";

        public override string Tag
        {
            get { return TAG; }
        }
    }
}
