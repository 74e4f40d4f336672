/*
 * Remembers which quests have been shown, as new or as finished, and turns a quest's preparation
 * text into a queue of navigation commands. Popups ask NeedToShowQuest and report back through
 * StoreShowedQuests, and all checks compare quests by Uid. ParseTransitionsLogic fills the queue
 * and starts DoCommands, which dequeues and runs the commands it handles itself. Any other command
 * stays at the head of the queue until other screens poll it with the NeedTo… and GetDeckToPlay
 * methods and remove it with SelectedCommandWasApplied or DeckCommandWasApplied. All of this state
 * lives in the singleton instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Effects;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.DailyQuests;
using Assets.Scripts.Game.Tutorial;
using UniLinq;
using UnityEngine;

namespace Assets.Scripts.Missions.NewMissions
{
    public class NewMissionsComponent : UnitySingleton<NewMissionsComponent>
    {
        private enum MissionCommand
        {
            PlayMenu,
            PackOpener,
            FightNewCommander,
            ChooseHeroMaxExp5,
            ChooseHeroMaxExp10,
            SelectCasual,
            SelectRanked,
            SelectBooster
        }

        /// <summary>
        /// The head of this queue is the command in progress, and the public query methods only
        /// ever look at the head.
        /// </summary>
        private readonly Queue<MissionCommand> _commandsQueue = new Queue<MissionCommand>();

        /// <summary>
        /// Commands in this list are never dequeued by DoCommands. They stay at the head until
        /// outside code consumes them, and every command queued behind one waits until then.
        /// </summary>
        private readonly List<MissionCommand> _commandsWithoutLocalHandlerList = new List<MissionCommand>
                {
                    MissionCommand.SelectCasual,
                    MissionCommand.SelectRanked,
                    MissionCommand.SelectBooster,
                    MissionCommand.ChooseHeroMaxExp5,
                    MissionCommand.ChooseHeroMaxExp10
                };

        /// <summary>
        /// The order matters: FightNewCommander and GetNewCommanderFaction both take the first
        /// faction in this array that is not unlocked.
        /// </summary>
        private string[] _factions = new[] { "Terran", "ShanTi", "HajirGog", "Hierarchy", "Annunaki", "Consortium" };
        /// <summary>
        /// There are two record pairs, one for new quests and one for finished quests. Each pair is
        /// "showed" (already dismissed) and "showing" (queued for display). Adding to either checks
        /// for duplicates first, so each Uid appears at most once per list.
        /// </summary>
        private readonly List<string> _showedQuestsList = new List<string>();
        private readonly List<string> _showingQuestsList = new List<string>();
        private readonly List<string> _showedFinishedQuestsList = new List<string>();
        private readonly List<string> _showingFinishedQuestsList = new List<string>();

        protected override void LateAwake()
        {
            base.LateAwake();
            DontDestroyAfterLogout();
        }

        public bool NeedToShowQuest(Quest quest, bool finished)
        {
            if (!finished)
                return !_showedQuestsList.Any(t => t == quest.Uid);
            return !_showedFinishedQuestsList.Any(t => t == quest.Uid);
        }

        public void StoreShowedQuests(List<Quest> newDailyQuests, bool finished)
        {
            foreach (var item in newDailyQuests)
            {
                StoreShowedQuests(item, finished);
            }
        }

        public void StoreShowedQuests(Quest quest, bool finished)
        {
            if (finished)
            {
                if (!_showedFinishedQuestsList.Any(t => t == quest.Uid))
                {
                    _showedFinishedQuestsList.Add(quest.Uid);
                }
            }
            else if (!_showedQuestsList.Any(t => t == quest.Uid))
            {
                _showedQuestsList.Add(quest.Uid);
            }
        }

        /// <summary>
        /// True only when the quest is neither already queued for display nor already shown. For
        /// example, a quest that is in the showing list but was never closed returns false here,
        /// yet NeedToShowQuest still returns true for it.
        /// </summary>
        public bool NeedToAddQuestToShowingList(Quest quest, bool finished)
        {
            if (!finished)
                return !_showingQuestsList.Any(t => t == quest.Uid) && NeedToShowQuest(quest, finished);
            return !_showingFinishedQuestsList.Any(t => t == quest.Uid) && NeedToShowQuest(quest, finished);
        }

        public void StoreQuestsInShowingList(List<Quest> newDailyQuests, bool finished)
        {
            foreach (var item in newDailyQuests)
            {
                StoreQuestsInShowingList(item, finished);
            }
        }

        public void StoreQuestsInShowingList(Quest quest, bool finished)
        {
            if (finished)
            {
                if (!_showingFinishedQuestsList.Any(t => t == quest.Uid))
                {
                    _showingFinishedQuestsList.Add(quest.Uid);
                }
            }
            else if (!_showingQuestsList.Any(t => t == quest.Uid))
            {
                _showingQuestsList.Add(quest.Uid);
            }
        }

        public void ParseTransitionsLogic(string preparation)
        {
            // Each segment between semicolons must be a known command text. An unknown or empty
            // segment, such as the one a trailing semicolon produces, makes
            // GetMissionCommandByText throw, and then the coroutine is never started.
            var transitions = preparation.Split(';');
            _commandsQueue.Clear();
            // Segments are enqueued from last to first, so the text lists steps in reverse order.
            // For example, "select_casual;play_menu" queues PlayMenu and then SelectCasual:
            // DoCommands loads the mode scene first, and SelectCasual waits at the head for the
            // mode screen.
            for (int i = transitions.Length - 1; i >= 0; i--)
            {
                var transition = transitions[i];
                _commandsQueue.Enqueue(GetMissionCommandByText(transition));
            }
            StartCoroutine(DoCommands());
        }

        private MissionCommand GetMissionCommandByText(string textCommand)
        {
            switch (textCommand)
            {
                case "play_menu":
                    return MissionCommand.PlayMenu;
                case "pack_opener":
                    return MissionCommand.PackOpener;
                case "fight_new_commander":
                    return MissionCommand.FightNewCommander;
                case "choose_hero_max_exp#5":
                    return MissionCommand.ChooseHeroMaxExp5;
                case "choose_hero_max_exp#10":
                    return MissionCommand.ChooseHeroMaxExp10;
                case "select_casual":
                    return MissionCommand.SelectCasual;
                case "select_ranked":
                    return MissionCommand.SelectRanked;
                case "select_booster":
                    return MissionCommand.SelectBooster;
            }
            throw new NotImplementedException();
        }

        private IEnumerator DoCommands()
        {
            while (_commandsQueue.Count > 0)
            {
                var currentCommand = _commandsQueue.Peek();
                // A command without a local handler is only peeked, so the loop keeps finding it
                // on later frames until it is dequeued elsewhere.
                if (!_commandsWithoutLocalHandlerList.Contains(currentCommand))
                {
                    _commandsQueue.Dequeue();
                }
                switch (currentCommand)
                {
                    case MissionCommand.PlayMenu:
                        {
                            // On a small screen the mode is set to Casual before the
                            // mode-selection scene loads.
                            if (Versions.IsSmallScreen)
                            {
                                UnitySingleton<MainMenuManager>.Instance.SelectedMode = GameMode.Casual;
                            }
                            SimpleSingleton<ResourceManager>.Instance.LoadScene("ModeSelectionScene");
                            break;
                        }
                    case MissionCommand.PackOpener:
                        {
                            SimpleSingleton<ResourceManager>.Instance.LoadScene("BoosterOpenerScene");
                            break;
                        }
                    case MissionCommand.FightNewCommander:
                        {
                            // The break inside the if leaves only the foreach, so at most one bot
                            // game is searched for. When every faction is already unlocked,
                            // nothing happens.
                            foreach (var faction in _factions)
                            {
                                if (!SimpleSingleton<AvailableFactions>.Instance.IsUnlocked(faction))
                                {
                                    UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchGameWithConcreteBot(faction);
                                    break;
                                }
                            }
                            break;
                        }
                }
                // Waits one frame between commands, which lets a scene load or another screen
                // consume the head before the next check.
                yield return 0;
            }
        }

        public bool NeedToSelectCasualMode()
        {
            // These checks peek without removing anything. After acting on the command, the caller
            // must call SelectedCommandWasApplied.
            return _commandsQueue.Count > 0 && _commandsQueue.Peek() == MissionCommand.SelectCasual;
        }

        public bool NeedToSelectRankedMode()
        {
            return _commandsQueue.Count > 0 && _commandsQueue.Peek() == MissionCommand.SelectRanked;
        }

        public bool NeedToSelectBooster()
        {
            return _commandsQueue.Count > 0 && _commandsQueue.Peek() == MissionCommand.SelectBooster;
        }

        public bool NeedToFightNewCommander()
        {
            var dailyQuests = (AllQuests)SimpleSingleton<GlobalManager>.Instance.Requests["out.dailyquests"];
            // Compares the whole preparation string, so a multi-step preparation that contains
            // fight_new_commander among other segments does not count.
            return dailyQuests.NewQuests.Any(t => t.Preparation == "fight_new_commander");
        }

        public string GetNewCommanderFaction()
        {
            foreach (var faction in _factions)
            {
                if (!SimpleSingleton<AvailableFactions>.Instance.IsUnlocked(faction))
                {
                    return faction;
                }
            }
            return String.Empty;
        }

        public string GetDeckToPlay()
        {
            // Returns empty unless a ChooseHeroMaxExp command is at the head. The command is not
            // removed here; DeckCommandWasApplied does that.
            if (_commandsQueue.Count > 0 && (_commandsQueue.Peek() == MissionCommand.ChooseHeroMaxExp5 || _commandsQueue.Peek() == MissionCommand.ChooseHeroMaxExp10))
            {
                var maxLevel = 0;
                if (_commandsQueue.Peek() == MissionCommand.ChooseHeroMaxExp5)
                    maxLevel = 5;
                if (_commandsQueue.Peek() == MissionCommand.ChooseHeroMaxExp10)
                    maxLevel = 10;
                var availableHeroes = (AvailableHeroes)SimpleSingleton<GlobalManager>.Instance.Requests["out.myheroes"];
                var acceptedHeroList = new List<Hero>();
                foreach (var hero in availableHeroes.HeroesList)
                {
                    //если герой открыт и его уровень меньше, чем значение в команде - добавляем его в список подходящих - значит его можно использовать
                    if (SimpleSingleton<AvailableFactions>.Instance.IsUnlocked(hero.Faction) && hero.Level < maxLevel)
                    {
                        acceptedHeroList.Add(hero);
                    }
                }
                //сортируем подходящих героев
                acceptedHeroList = acceptedHeroList.OrderByDescending(t => t.Level).ThenByDescending(t => t.ExpOnLevel).ToList();
                //выбираем для них подходящие колоды
                var unlockedDecks = (AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
                foreach (var hero in acceptedHeroList)
                {
                    //если есть колода с подходящим героем и если она доступно (можно в неё играть)
                    if (unlockedDecks.UnlockedDecks.Any(t => t.Hero.Faction == hero.Faction && t.IsDeckAvailable()))
                    {
                        // Decks are matched only by the hero's faction. A playable deck of that
                        // faction is preferred, and any deck of that faction is the fallback. When
                        // no hero has a deck of its faction, the result is empty.
                        return unlockedDecks.UnlockedDecks.First(t => t.Hero.Faction == hero.Faction && t.IsDeckAvailable()).Id;
                    }
                    //если есть колода с подходящим героем - то вернем её
                    if (unlockedDecks.UnlockedDecks.Any(t => t.Hero.Faction == hero.Faction))
                    {
                        return unlockedDecks.UnlockedDecks.First(t => t.Hero.Faction == hero.Faction).Id;
                    }
                }
                return String.Empty;
            }
            return String.Empty;
        }

        public void SelectedCommandWasApplied()
        {
            // Dequeue on an empty queue throws InvalidOperationException, so this must only be
            // called while a command is queued, for example right after a NeedToSelect… check
            // returned true.
            _commandsQueue.Dequeue();
        }

        public void DeckCommandWasApplied()
        {
            // Unlike SelectedCommandWasApplied, this removes the head only when it is a deck
            // command, so calling it at any other time has no effect.
            if (_commandsQueue.Count > 0 && (_commandsQueue.Peek() == MissionCommand.ChooseHeroMaxExp5 || _commandsQueue.Peek() == MissionCommand.ChooseHeroMaxExp10))
            {
                _commandsQueue.Dequeue();
            }
        }

        //создаем подсветку для кнопки
        public void CreateBacklight(GameObject parent)
        {
            var backlight = AddFrame();
            // The frame is parented before its position and scale are set. SetParent keeps the
            // world position, so the local values are reset afterwards to centre the frame on the
            // parent at scale one.
            backlight.transform.SetParent(parent.transform);
            var sizedelta = parent.GetComponent<RectTransform>().sizeDelta;
            backlight.SetSize(sizedelta);
            backlight.transform.localPosition = Vector3.zero;
            backlight.transform.localScale = Vector3.one;
            backlight.DisableOnClick = true;
        }

        //добавляем подсветку
        private TutorialFrameController AddFrame()
        {
            // The effect is taken from the shared container and switched on; its
            // TutorialFrameController is what CreateBacklight sizes and positions.
            var effect = UnitySingleton<EffectContainer>.Instance.GetEffect("Contour_yellow");
            var effectGameObject = effect.gameObject;
            var effectObject = effectGameObject.GetComponent<RectTransform>();
            effectObject.transform.localScale = new Vector3(1, 1, 1);
            effectObject.transform.localPosition = Vector3.zero;
            effect.IsEnabled = true;
            return effect.GetComponent<TutorialFrameController>();
        }
    }
}
