/*
 * Holds the raid's star map as parsed from the server and keeps derived state on it. Init builds
 * RaidSystem objects from the systems array into both the id dictionary and SystemsList, then
 * counts liberated systems. Perfom recomputes which systems are reachable from the start and, on
 * code 0, installs this map on RaidManager. The reward methods merge incoming rewards into the
 * running statistics and into pending current or bonus collections, which the claim methods clear.
 * UpdateSystem and the reward methods recount liberated systems after each change.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Raid;
using UnityEngine;

namespace Assets.Scripts.Game.Friends
{
  public class RaidMap : BaseResponse
  {
    private int _rc;
    private int _fleets;
    private int _liberatedPlanets;
    private string _start;
    private string _finish;
    private string _current;
    private Dictionary<string, RaidSystem> _systems = new Dictionary<string, RaidSystem>();
    private RewardCollection _currentReward;
    private RewardCollection _bonusReward;
    private RewardCollection _statistics = new RewardCollection();

    public List<RaidSystem> SystemsList = new List<RaidSystem>(); // manually synced with Systems dictionary
    
    public string Start
    {
      get { return _start; }
      set { _start = value; }
    }

    public string Finish
    {
      get { return _finish; }
      set { _finish = value; }
    }

    public string Current
    {
      get { return _current; }
      set { _current = value; }
    }

    public Dictionary<string, RaidSystem> Systems
    {
      get { return _systems; }
      set { _systems = value; }
    }

    public int Fleets
    {
      get { return _fleets; }
      set { _fleets = value; }
    }

    public int LiberatedPlanets
    {
      get { return _liberatedPlanets; }
    }

    public int VisibleLiberatedPlanets
    {
      get
      {
        // One liberated system is left out of the shown count, and the count never goes below
        // zero: 3 liberated shows 2, and 0 shows 0.
        return Mathf.Max(LiberatedPlanets - 1, 0);
      }
    }

    public RewardCollection Statistics
    {
      get { return _statistics; }
    }

    public RewardCollection CurrentReward
    {
      get { return _currentReward; }
    }

    public RewardCollection BonusReward
    {
      get { return _bonusReward; }
    }

    public override IResponse Init(JSONObject json)
    {
      json.GetField(ref _rc, "rc", s => _rc = -1);
      json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
      json.GetField(ref _start, TYPE_KEY_START, s => _start = null);
      json.GetField(ref _finish, TYPE_KEY_FINISH, s => _finish = null);
      json.GetField(ref _current, "current", s => _current = null);
      json.GetField(ref _fleets, TYPE_KEY_FLEETS, s => _fleets = 0);
      JSONObject systemsJson = json[TYPE_KEY_SYSTEMS];
      _statistics = new RewardCollection(json[TYPE_KEY_STATISTIC]);

      for (int i = 0; i < systemsJson.Count; ++i)
      {
        JSONObject systemJson = systemsJson[i];
        
        RaidSystem system = new RaidSystem().Init(systemJson) as RaidSystem;
        
        // Dictionary.Add throws on a repeated system id, so each id in the reply must be unique.
        Systems.Add(system.Id, system);
        SystemsList.Add(system);
      }
      
      InProgress = false;
      Recalc();
      return this;
    }

    public void Recalc()
    {
      _liberatedPlanets = 0;

      foreach (KeyValuePair<string, RaidSystem> raidSystem in _systems)
      {
        // A system counts as liberated once it has no battles left, and the start system is
        // included here, unlike in the easy and hard counts.
        if (raidSystem.Value.BattlesLeft == 0)
        {
          _liberatedPlanets++;
        }
      }
    }
    
    public int EasyLiberatedPlanets
    {
      get
      {
        return _systems.Count(raidSystem => raidSystem.Value.BattlesLeft == 0 && raidSystem.Value.Id != _start && raidSystem.Value.Difficulty == 1);
      }
    }
    
    public int HardLiberatedPlanets
    {
      get
      {
        return _systems.Count(raidSystem => raidSystem.Value.BattlesLeft == 0 && raidSystem.Value.Id != _start && raidSystem.Value.Difficulty == 3);
      }
    }

    public override IResponse CreateInstance()
    {
      return new RaidMap();
    }

    public void AddReward(RewardCollection reward)
    {
      reward.AddRewards(ConcreteAnalyticsEvents.RAID_SOURCE);

      _statistics.Plus(reward);

      // After a claim, the first incoming reward becomes the pending collection itself, and later
      // rewards are added into it. The statistics total takes every reward either way.
      if (_currentReward != null)
      {
        _currentReward.Plus(reward);
      }
      else
      {
        _currentReward = reward;
      }
      Recalc();
    }

    public void AddBonusReward(RewardCollection reward)
    {
      reward.AddRewards(ConcreteAnalyticsEvents.RAID_SOURCE);

      _statistics.Plus(reward);

      if (_bonusReward != null)
      {
        _bonusReward.Plus(reward);
      }
      else
      {
        _bonusReward = reward;
      }
      Recalc();
    }

    public void ClaimCurrentRewards()
    {
      // Clearing to null makes the next AddReward start a new pending collection, while the
      // statistics keep their totals.
      _currentReward = null;
    }

    public void ClaimBonusRewards()
    {
      _bonusReward = null;
    }

    public void UpdateSystemsCapturedState()
    {
      // Breadth-first walk from the start system that marks PathExists on every system it reaches.
      // Links are followed both ways, through Next and through any system listing this one in its
      // Next, but only out of systems with no battles left. A system still holding battles is
      // marked but not expanded. Example: a cleared start links to A (2 battles), which links to
      // B, so start and A are marked and B is not.
      Queue<RaidSystem> queue = new Queue<RaidSystem>();
      foreach (KeyValuePair<string, RaidSystem> system in _systems)
      {
        system.Value.PathExists = false;
      }
      RaidSystem start = Systems[_start];

      queue.Enqueue(start);
      while (queue.Count > 0)
      {
        RaidSystem system = queue.Dequeue();

        // Already-marked systems are skipped, which ends the walk on cycles and on systems queued
        // twice.
        if (system.PathExists)
          continue;

        system.PathExists = true;

        if (system.BattlesLeft > 0)
          continue;

        foreach (string nextId in system.Next)
        {
          queue.Enqueue(_systems[nextId]);
        }

        foreach (KeyValuePair<string, RaidSystem> rSystem in _systems)
        {
          if (rSystem.Value.Next.Contains(system.Id))
          {
            queue.Enqueue(rSystem.Value);
          }
        }
      }
    }

    public void UpdateSystem(RaidSystem system)
    {
      // The existing instance is re-initialised in place, so the same object held in SystemsList
      // sees the update.
      Systems[system.Id].Init(system.ResponseJson);
      Recalc();
    }

    public override void Perfom()
    {
      // Reachability is recomputed even when rc is not 0, if a start system is known.
      if (_start != null)
        UpdateSystemsCapturedState();
      switch (_rc)
      {
        case 0:
          SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.Playing;
          SimpleSingleton<RaidManager>.Instance.Map = this;
          break;
        case 1:
          SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.NotStarted;
          break;
      }
    }

    public bool CanMove(string nextSystemId)
    {
      // A move needs a link in either direction between the current and target systems, and both
      // must have been marked reachable by UpdateSystemsCapturedState. An id missing from Systems
      // throws from the dictionary indexer.
      return (Systems[Current].Next.Contains(nextSystemId) || Systems[nextSystemId].Next.Contains(Current)) && Systems[Current].PathExists && Systems[nextSystemId].PathExists;
    }
  }
}
