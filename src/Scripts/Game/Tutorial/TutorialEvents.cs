/*
 * Records one tutorial run for analytics. StartTutorial resets the steps and the start time, and
 * each EndTutorialStep reports a technical step event right away. EndTutorial replays every step
 * with its index, then reports the end with duration and reason.
 */
using System.Collections.Generic;
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial
{
    public class TutorialEvents : SimpleSingleton<TutorialEvents>
    {
        private string _tutorialName;
        private float _startTime;
        private List<string> _steps = new List<string>();
        private bool _started;

        public void StartTutorial(string name)
        {
            _started = true;
            _steps.Clear();
            _tutorialName = name;
            _startTime = Time.realtimeSinceStartup;
            ConcreteAnalyticsEvents.TutorialStart(_tutorialName);
        }

        public void EndTutorialStep(string stepName)
        {
            // Steps and endings before StartTutorial, or after EndTutorial, are ignored.
            if (!_started)
                return;
            _steps.Add(stepName);
            // The index is zero-based, e.g. the third step reports 2, matching the replay in
            // EndTutorial.
            ConcreteAnalyticsEvents.TutorialStepTechnical(_tutorialName, stepName, _steps.Count-1);
        }

        public void EndTutorial(string reason)
        {
            if (!_started)
                return;

            _started = false;
            // Uses real time in seconds, so Time.timeScale does not affect the duration.
            var duration = Time.realtimeSinceStartup - _startTime;
            var i = 0;
            foreach (var step in _steps)
            {
                ConcreteAnalyticsEvents.TutorialStep(_tutorialName, step, i);
                i++;
            }
                
            ConcreteAnalyticsEvents.TutorialEnd(_tutorialName, duration, reason);
        }
    }
}
