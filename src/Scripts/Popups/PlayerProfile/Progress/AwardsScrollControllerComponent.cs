/*
 * Builds the list of reward rows for one faction. FillData throws away the rows from the last call
 * and reads the faction's rewards from the stored hero levels response. It then creates one row
 * for each reward and hands each row the card preview callback set by Init.
 */
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Popups.PlayerProfile.Progress
{
    public class AwardsScrollControllerComponent : MonoBehaviour
    {
        [SerializeField]
        private Transform _content;

        private Action<Transform> _onNeedToShowCardPreview;

        private readonly List<AwardsScrollAwardControllerComponent> _awardsList = new List<AwardsScrollAwardControllerComponent>();

        private string _currentFaction;

        public void Init(Action<Transform> onNeedToShowCardPreview)
        {
            _onNeedToShowCardPreview = onNeedToShowCardPreview;
        }

        public void FillData(string currentFaction, int currentFactionLevel)
        {
            _currentFaction = currentFaction;
            // Destroy only takes effect at the end of the frame, so old rows can stay visible for
            // that frame while the list is already empty.
            foreach (var award in _awardsList)
            {
                Destroy(award.gameObject);
            }
            _awardsList.Clear();
            var heroLvlData = (ProfileHeroLevelsInfo)SimpleSingleton<GlobalManager>.Instance.Requests["out.user.profile.hero_levels"];
            var factionList = heroLvlData.GetFactionRewardsInfoList(_currentFaction);

            for (var i = 0; i < factionList.Count; i++)
            {
                var awardGameObj = Instantiate(SimpleSingleton<ResourceManager>.Instance.Load("popups", "Profile Award Prototype"));
                awardGameObj.SetActive(true);
                awardGameObj.transform.SetParent(_content);
                awardGameObj.transform.localPosition = Vector3.zero;
                awardGameObj.transform.localScale = Vector3.one;

                var awardScrollController = awardGameObj.GetComponent<AwardsScrollAwardControllerComponent>();
                var rewardInfo = factionList[i];
                awardScrollController.Init(_onNeedToShowCardPreview);
                // A reward counts as taken once the faction level reaches its level: at level 3,
                // rewards for levels 1 to 3 are taken and a level 4 reward stays locked.
                awardScrollController.SetParams(rewardInfo.UId, rewardInfo.Count, rewardInfo.Kind, rewardInfo.Level, currentFactionLevel >= rewardInfo.Level);
                _awardsList.Add(awardScrollController);
            }
        }
    }
}
