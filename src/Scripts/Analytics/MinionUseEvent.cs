/*
 * Records one minion's use in a match for analytics. The constructor copies the card's name,
 * group, faction, quality, cost and start effects, and stamps the deploy turn and the time. During
 * play, callers bump the attack, defend, kill and ability-trigger counters, and SetAsDead fills in
 * the destroy turn and the turns survived. Readers take the values through read-only properties.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using UnityEngine;
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Analytics {
public class MinionUseEvent
{
	//====================================================================================================================

	private int _turnDeployed;
	private int _turnsSurvived;
	private int _turnDestroyed;

	private string _minionName;
	private string _minionType;
	private string _minionFaction;
	private string _minionRarity;
	private int _minionCost;
	
	private int _attacks;
	private int _defends;
	private int _kills;
	private int _abilityTriggers;
	
	private bool _fromHand;

	private List<string> _abilities = new List<string>();

	private double _timeStamp;


	//====================================================================================================================

	public MinionUseEvent( Unit unit, int turn, bool fromHand )
	{

		_minionName		= unit.Card.StringId;
		_minionType		= unit.Card.CompressedCard.GroupId;
		_minionFaction	= unit.Card.Faction;
		_minionRarity	= unit.Card.Quality;
		_minionCost		= unit.Card.ManaCost;
		
		_fromHand		= fromHand;


		//abilities data
		_attacks			= 0;
		_defends			= 0;
		_kills				= 0;
			
		// Dereferences unit, its Card and the card's CompressedCard, so all must be non-null; each
		// start effect string is copied into the abilities list.
		foreach ( string line in unit.Card.CompressedCard.StartEffects )
		{
			Abilities.Add( line );
		}

		//time
		_turnDeployed	= turn;
		// Both stay -1 until SetAsDead runs, so -1 marks a minion still on the board.
		_turnsSurvived	= -1;
		_turnDestroyed	= -1;

		_timeStamp = Timestamp.DoubleValue;
	}


	//====================================================================================================================

	public int		TurnDeployed		{ get { return _turnDeployed; } }
	public int		TurnDestroyed		{ get { return _turnDestroyed; } }
	public int		TurnsSurvived		{ get { return _turnsSurvived; } }
	
	public string	MinionName			{ get { return _minionName; } }
	public string	MinionType			{ get { return _minionType; } }
	public string	MinionFaction		{ get { return _minionFaction; } }
	public string	MinionRarity		{ get { return _minionRarity; } }
	public bool		FromHand			{ get { return _fromHand; } }
	public int		MinionCost			{ get { return _minionCost; } }
	public int		Attacks				{ get { return _attacks; } }
	public int		Defends				{ get { return _defends; } }
	public int		Kills				{ get { return _kills; } }
	public int		AbilityTriggers		{ get { return _abilityTriggers; } }
	
	/// <summary>
	/// Returns the live list, so callers that add to it change this event's recorded abilities.
	/// </summary>
	public List<string>	Abilities { get { return _abilities; } }

	public double TimeStamp { get { return _timeStamp; } set { _timeStamp = value; } }
	
	//====================================================================================================================

	public void SetAsDead( int turn )
	{
		_turnDestroyed	= turn;
		// Example: deployed on turn 3 and SetAsDead(7) gives TurnsSurvived 4; a second call
		// overwrites both values.
		_turnsSurvived	= TurnDestroyed - TurnDeployed;
	}
	
	//====================================================================================================================

	public void	AddAttack()	{	_attacks = Attacks + 1;	}
	public void AddDefend()	{	_defends = Defends + 1;	}
	public void AddKill()	{	_kills = Kills + 1;		}
	/// <summary>
	/// _abilityTriggers is not set in the constructor and so starts at the field default of 0, like
	/// the other counters.
	/// </summary>
	public void AddAbilityTrigger()	{	_abilityTriggers = AbilityTriggers + 1;		}

}
}
