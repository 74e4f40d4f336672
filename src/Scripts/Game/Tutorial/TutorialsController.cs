namespace Assets.Scripts.Game.Tutorial
{
    using System.Collections.Generic;
    using Assets.Dependencies;
    using Assets.Scripts.AssetManagement;
    using Assets.Scripts.Configs;
    using Assets.Scripts.Engine;
    using Assets.Scripts.Engine.MonoBehaviourSimulation;
    using Assets.Scripts.Events;
    using Assets.Scripts.Game.Data;
    using Assets.Scripts.Log;

    /// <summary>
    /// Runs the menu tutorial scenarios: one scenario at a time, one step per frame, each step's
    /// action running once its condition holds. A scenario that runs out of steps is completed on
    /// the server and the next pending one is picked from the user state; a skipped one is completed
    /// as skipped, a postponed one only uses up one postpone. Every way out applies the scenario's
    /// finalizator. A tutorial battle sets the scenario aside until the player leaves it; a won one
    /// completes its tutorial.
    /// </summary>
    public class TutorialsController : SimpleSingleton<TutorialsController>, IUpdatable
    {
        private const string END_COMPLETION = "completion";
        private const string END_SKIP = "skip";
        private const string END_POSTPONE = "postpone";

        private TutorialScenario _currentScenario;
        private IEnumerator<TutorialScenarioStep> _steps;
        private TutorialScenarioStep _currentStep;
        private bool _inTutorialBattle;

        public TutorialsController()
        {
            UnitySingleton<MonoBehaviourMessagesManager>.Instance.Subscribe(this);
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.Logout, OnLogout);
        }

        /// <summary>
        /// True while a scenario runs (unless GameConfig.TutorialNotActiveOverride hides it), while
        /// the tutorial battles are not finished, and during a tutorial battle.
        /// </summary>
        public bool IsTutorialActive()
        {
            if (_currentScenario != null && !SimpleSingleton<GameConfig>.Instance.TutorialNotActiveOverride)
            {
                return true;
            }

            if (UnitySingleton<MainMenuManager>.HasInstance() && !UnitySingleton<MainMenuManager>.Instance.TutorialGamesFinished)
            {
                return true;
            }

            return NoSingleton<GameManager>.HasInstance() && NoSingleton<GameManager>.Instance.IsTutorialGame;
        }

        /// <summary>
        /// Stops the running scenario and starts this one from its first step. Null, or the scenario
        /// that is already running, changes nothing, so repeated user state updates do not restart it.
        /// </summary>
        public void ForceSetNextTutorial(TutorialScenario scenario)
        {
            if (scenario == null || scenario == _currentScenario)
            {
                return;
            }

            if (_currentScenario != null)
            {
                StopCurrentScenario();
            }

            ScLogger.I("Tutorial scenario started: " + scenario.Id, ScLogger.ModuleType.Game);
            _currentScenario = scenario;
            _steps = scenario.GetEnumerator();
            _currentStep = null;
        }

        /// <summary>
        /// Ends the running scenario and tells the server it was skipped.
        /// </summary>
        public void SkipScenario()
        {
            if (_currentScenario == null)
            {
                return;
            }

            string id = _currentScenario.Id;
            SimpleSingleton<TutorialEvents>.Instance.EndTutorial(END_SKIP);
            StopCurrentScenario();
            CompleteOnServer(id, true);
        }

        /// <summary>
        /// Ends the running scenario without completing it; it comes back with the next user state.
        /// </summary>
        public void PostponeScenario()
        {
            if (_currentScenario == null)
            {
                return;
            }

            SimpleSingleton<TutorialScenarios>.Instance.PostponeScenario(_currentScenario.Id);
            SimpleSingleton<TutorialEvents>.Instance.EndTutorial(END_POSTPONE);
            StopCurrentScenario();
        }

        /// <summary>
        /// Ends a tutorial battle: the game is given up and its result only sends the player home.
        /// </summary>
        public void SkipBattleScenarios()
        {
            if (!NoSingleton<GameManager>.HasInstance() || !NoSingleton<GameManager>.Instance.IsTutorialGame)
            {
                return;
            }

            GameManager gameManager = NoSingleton<GameManager>.Instance;
            SimpleSingleton<TutorialEvents>.Instance.EndTutorial(END_SKIP);
            gameManager.SkipTutorial = true;
            gameManager.ClearTutorialStep();
            gameManager.Surrender();
        }

        public void UpdateT(float deltaTime)
        {
            string battle = TutorialBattle();
            if (battle != null)
            {
                _inTutorialBattle = true;
                if (_currentScenario != null)
                {
                    StopCurrentScenario();
                }
                Result result = GlobalManager.Instance.Requests["result"] as Result;
                if (result != null && result.Res == "winner")
                {
                    CompleteOnServer(battle, false);
                }
                return;
            }

            // Out of a tutorial battle, the pending tutorial's scenario is picked again.
            if (_inTutorialBattle)
            {
                _inTutorialBattle = false;
                UserState userState = GlobalManager.Instance.Requests["userstate"] as UserState;
                if (userState != null)
                {
                    userState.PerformTutorials();
                }
            }

            if (_currentScenario == null)
            {
                return;
            }

            if (_currentStep == null)
            {
                if (!_steps.MoveNext())
                {
                    CompleteCurrentScenario();
                    return;
                }
                _currentStep = _steps.Current;
            }

            if (!_currentStep.FitCondition())
            {
                return;
            }

            // The step is cleared before its action, which may skip, postpone or replace the scenario.
            TutorialScenarioStep step = _currentStep;
            _currentStep = null;
            step.PerformAction();
        }

        /// <summary>
        /// The tutorial whose battle the game scene plays (a search answered with a tutorial's
        /// signature), or null. The server scripts a tutorial battle's steps, so the running
        /// scenario is set aside (its finalizator lifts its locks) until the player has left it.
        /// </summary>
        private static string TutorialBattle()
        {
            SearchGameResponse search = GlobalManager.Instance.Requests["out.searchgame"] as SearchGameResponse;
            if (search == null || !search.IsTutorial || !NoSingleton<GameManager>.HasInstance() ||
                SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() != "GameScene")
            {
                return null;
            }
            return search.Signature;
        }

        private void CompleteCurrentScenario()
        {
            string id = _currentScenario.Id;
            ScLogger.I("Tutorial scenario finished: " + id, ScLogger.ModuleType.Game);
            SimpleSingleton<TutorialEvents>.Instance.EndTutorial(END_COMPLETION);
            StopCurrentScenario();
            CompleteOnServer(id, false);

            UserState userState = GlobalManager.Instance.Requests["userstate"] as UserState;
            if (userState != null)
            {
                userState.PerformTutorials();
            }
        }

        private void StopCurrentScenario()
        {
            TutorialScenario scenario = _currentScenario;
            _currentScenario = null;
            _steps = null;
            _currentStep = null;
            scenario.ApplyFinalizator();
        }

        /// <summary>
        /// Only a tutorial the user state still lists as not completed is sent.
        /// </summary>
        private static void CompleteOnServer(string id, bool skipped)
        {
            UserState userState = GlobalManager.Instance.Requests["userstate"] as UserState;
            if (userState != null && userState.Tutorials != null && userState.NonCompleteTutorialIds().Contains(id))
            {
                userState.CompleteTutorial(id, skipped);
            }
        }

        private void OnLogout(CustomObject unused)
        {
            if (_currentScenario != null)
            {
                StopCurrentScenario();
            }
        }
    }
}
