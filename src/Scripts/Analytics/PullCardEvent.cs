/*
 * Card-use event for a pulled Card or HeroSkill that forwards both current hit point values and
 * always passes 0 as the base's second argument.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Analytics {
public class PullCardEvent : CardUseEvent
{
	public PullCardEvent( Card card, int currentHp, int currentEnemyHp ) : base( card, 0, currentHp, currentEnemyHp )
	{}
	
	public PullCardEvent( HeroSkill card, int currentHp, int currentEnemyHp ) : base( card, 0, currentHp, currentEnemyHp )
	{}
}
}
