/*
 * Response that reads per-level reward data for heroes. Init reads "rc", using 0 when it is
 * missing, and walks the "levels" array. For each reward entry it builds one RewardInfo from the
 * entry's faction, the first item's uid, kind and count, and the level number. Perfom fires the
 * static OnReconnectEvent. GetFactionRewardsInfoList filters the stored rewards by faction.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Data;
using UnityEngine.Events;

namespace Assets.Scripts.Game
{
    public class ProfileHeroLevelsInfo : BaseResponse
    {
        private int _rc;

        /// <summary>
        /// Init only appends to this list, so parsing twice on the same instance keeps the earlier
        /// entries as well.
        /// </summary>
        private List<RewardInfo> _rewardsList = new List<RewardInfo>();

        /// <summary>
        /// Static, so every listener registered on any instance is called when any instance runs
        /// Perfom.
        /// </summary>
        public static UnityEvent OnReconnectEvent = new UnityEvent();

        public class RewardInfo
        {
            public RewardInfo(string faction, int count, string kind, string uId, int level)
            {
                Faction = faction;
                Count = count;
                Kind = kind;
                UId = uId;
                Level = level;
            }

            public string Faction { get; private set; }
            public int Count { get; private set; }
            public string Kind { get; private set; }
            public string UId { get; private set; }
            public int Level { get; private set; }
        }

        public override IResponse Init(JSONObject json)
        {
            // The fallback lambda sets _rc to 0 when the field cannot be read.
            json.GetField(ref _rc, "rc", x =>
            { _rc = 0; }
                          );
            JSONObject jsonObject = json["levels"];
            if (jsonObject != null && jsonObject.IsArray)
            {
                for (int i = 0; i < jsonObject.Count; ++i)
                {
                    JSONObject jsonRewards = jsonObject[i][TYPE_KEY_REWARDS];

                    // Levels with a missing, non-array or empty rewards list are skipped and add
                    // nothing.
                    if (jsonRewards != null && jsonRewards.IsArray && jsonRewards.Count > 0)
                    {
                        {
                            // These locals are declared outside the reward loop. Each GetField
                            // resets its value through the fallback when a field cannot be read,
                            // so a missing field gives an empty string or 0 rather than the
                            // previous reward's value.
                            JSONObject dlcItems;
                            string uId = string.Empty;
                            string kind = string.Empty;
                            int count = 0;
                            string faction = string.Empty;
                            int level = 0;
                            jsonObject[i].GetField(ref level, TYPE_KEY_LEVEL, x =>
                                {
                                    level = 0;
                                }
                            );
                            for (int j = 0; j < jsonRewards.Count; ++j)
                            {
                                dlcItems = jsonRewards[j][DLC_ITEMS_KEY];
                                jsonRewards[j].GetField(ref faction, TYPE_KEY_FACTION, x =>
                                {
                                    faction = string.Empty;
                                }
                                );
                                // Only the first item of each reward is read, and rewards with an
                                // empty items list are skipped. Example: a level 2 reward for
                                // faction "Terran" with one item (uid "a", kind "card", count 1)
                                // becomes RewardInfo("Terran", 1, "card", "a", 2).
                                if (dlcItems.Count > 0)
                                {
                                    dlcItems[0].GetField(ref uId, "uid", x =>
                                    {
                                        uId = string.Empty;
                                    }
                                    );

                                    dlcItems[0].GetField(ref kind, "kind", x =>
                                        {
                                            kind = string.Empty;
                                        }
                                    );

                                    dlcItems[0].GetField(ref count, TYPE_KEY_COUNT, x =>
                                    {
                                        count = 0;
                                    }
                                    );
                                    _rewardsList.Add(new RewardInfo(faction, count, kind, uId, level));
                                }
                            }
                        }
                    }
                }
            }
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ProfileHeroLevelsInfo();
        }

        public override void Perfom()
        {
            OnReconnectEvent.Invoke();
        }

        /// <summary>
        /// Only the stored faction is lowercased; the argument is compared as given. With the
        /// example above, "terran" matches and "Terran" returns an empty list.
        /// </summary>
        public List<RewardInfo> GetFactionRewardsInfoList(string faction)
        {
            List<RewardInfo> factionRewards = new List<RewardInfo>();
            foreach (var reward in _rewardsList)
            {
                if (reward.Faction.ToLower() == faction)
                {
                    factionRewards.Add(reward);
                }
            }
            return factionRewards;
        }
    }
}
