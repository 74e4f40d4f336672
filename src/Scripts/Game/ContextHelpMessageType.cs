namespace Assets.Scripts.Game
{
	/// <summary>
	/// Context hints; the lower-cased name after "context_help_" is the hint's text id.
	/// </summary>
	public enum ContextHelpMessageType
	{
		NoCardsLeft,
		OneCardLeft,
		EndTurn,
		CypherPlayed,
		NotEnoughSupply,
		NotEnoughEnergy,
		InvalidTarget,
		DestroyScreenAtFirst,
		UnitAlreadyAttacked,
		UnitCantAttack,
		UnitCantAttackThisTurn,
		CommanderCantAttack,
		CommanderAlreadyAttacked,
		UnitsLimitReached,
		NoSuitableTargets,
		InaccesibleTarget
	}
}
