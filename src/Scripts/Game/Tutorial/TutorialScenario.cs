/*
 * Holds an ordered list of tutorial steps, each pairing an action with a condition, plus an
 * optional final action, under a string id. Scenarios can only be made through the nested builder,
 * which appends steps in call order; enumerating a scenario yields its steps in that same order.
 */
namespace Assets.Scripts.Game.Tutorial
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class TutorialScenario : IEnumerable<TutorialScenarioStep>
    {
        public class TutorialScenarioBuilder
        {
            private TutorialScenario _scenario;

            public TutorialScenarioBuilder(string id)
            {
                _scenario = new TutorialScenario(id);
            }

            /// <summary>
            /// Neither delegate is checked for null; a missing one fails only when FitCondition or
            /// PerformAction invokes it.
            /// </summary>
            public TutorialScenarioBuilder AddStep(Action action, Func<bool> condition)
            {
                _scenario._steps.Add(new TutorialScenarioStep(action, condition));

                return this;
            }

            public TutorialScenarioBuilder SetFinalizator(Action action)
            {
                _scenario._finalizator = action;
                return this;
            }

            /// <summary>
            /// Returns the builder's own instance, so later AddStep calls still change it.
            /// </summary>
            public TutorialScenario ToScenario()
            {
                return _scenario;
            }
        }

        private Action _finalizator;

        private string _id;

        private List<TutorialScenarioStep> _steps = new List<TutorialScenarioStep>();

        /// <summary>
        /// Private, so the builder is the only way to create a scenario.
        /// </summary>
        private TutorialScenario(string id)
        {
            Id = id;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public string Id
        {
            get { return _id; }
            private set { _id = value; }
        }

        public IEnumerator<TutorialScenarioStep> GetEnumerator()
        {
            return _steps.GetEnumerator();
        }

        /// <summary>
        /// Does nothing when no finalizator was set.
        /// </summary>
        public void ApplyFinalizator()
        {
            if (_finalizator != null)
            {
                _finalizator();
            }
        }
    }

    public class TutorialScenarioStep
    {
        private Func<bool> _condition;

        private Action _action;

        public TutorialScenarioStep(Action action, Func<bool> condition)
        {
            _action = action;
            _condition = condition;
        }

        public bool FitCondition()
        {
            return _condition();
        }

        public void PerformAction()
        {
            _action();
        }
    }
}
