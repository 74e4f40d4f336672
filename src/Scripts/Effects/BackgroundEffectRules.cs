/*
 * Loads rules for background effects from a JSON resource and answers which ones apply to a
 * trigger. Each JSON element becomes a BgEffectTriggerRule that reads its timing, count, effect id
 * and trigger type. Each rule picks a checker for its trigger type. BackgroundEffectRules groups
 * the rules by trigger type at LateAwake, and GetEffectsToPlay filters the group through each
 * rule's checker.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Effects
{
    /// <summary>
    /// One rule: which effect to play, when, and how many times, for one trigger type.
    /// </summary>
    public class BgEffectTriggerRule
    {
        public const string KEY_DELAY = "delay";
        public const string KEY_EFFECT_ID = "effect_id";
        public const string KEY_TRIGGER = "trigger_type";
        public const string KEY_CARD_ID = "card_id";
        public const string KEY_UNITS_COUNT = "units_count";
        public const string KEY_AMOUNT = "amount";
        public const string KEY_FREQUENCY = "frequency";
        public const string KEY_MIN_AMOUNT = "min_amount";
        public const string KEY_MAX_AMOUNT = "max_amount";
        public const string KEY_COUNT = "count";
        public const string KEY_DELAY_BETWEEN = "delay_between";

        private double _delay;
        private String _effectId;
        private String _triggerId;
        private double _delayBetween;
        private int _count;

        private JSONObject _params;
        private TriggerRuleChecker _triggerRuleChecker;

        public BgEffectTriggerRule(JSONObject rules)
        {
            _params = rules;

            // Missing fields get defaults: delay 1, delay_between 1, count 1, and null for
            // effect_id and trigger_type.
            rules.GetField(ref _delay, KEY_DELAY, none => { _delay = 1; });
            rules.GetField(ref _delayBetween, KEY_DELAY_BETWEEN, none => { _delayBetween = 1; });
            rules.GetField(ref _effectId, KEY_EFFECT_ID, none => { _effectId = null; });
            rules.GetField(ref _triggerId, KEY_TRIGGER, none => { _triggerId = null; });
            rules.GetField(ref _count, KEY_COUNT, none => { _count = 1; });

            // The checker is chosen once from the trigger type and reused by every Fits call.
            _triggerRuleChecker = TriggerRuleCheckerStorage.GetRuleChecker(_triggerId);
        }

        public double Delay { get { return _delay; } }
        public String EffectId { get { return _effectId; } }
        public String TriggerId { get { return _triggerId;} }

        public double DelayBetween { get { return _delayBetween; } }
        public int Count { get { return _count; } }

        /// <summary>
        /// Passes the rule's whole JSON to the checker, so the checker can read any of the keys the
        /// rule defines.
        /// </summary>
        public bool Fits(ParamsDictionary prms) { return _triggerRuleChecker.Fits(_params, prms); }

        public override string ToString()
        {
            return base.ToString() + _triggerRuleChecker.GetType().FullName + "-" + _delay + "-" + _effectId;
        }
    }

    public class BackgroundEffectRules : UnitySingleton<BackgroundEffectRules>
    {
        public const string FILE_WITH_RULES = "background_effect_rules";
        private Dictionary<string, List<BgEffectTriggerRule>> _rules = new Dictionary<string, List<BgEffectTriggerRule>>();

        /// <summary>
        /// Runs once when the singleton wakes. It expects the resource to be a JSON array of rule
        /// objects.
        /// </summary>
        protected override void LateAwake()
        {
            base.LateAwake();
            var txt = Resources.Load<TextAsset>(FILE_WITH_RULES).text;
            var jsonRules = new JSONObject(txt, -2, false, false);

            for (var i = 0; i < jsonRules.Count; i++)
            {
                var rule = new BgEffectTriggerRule(jsonRules[i]);
                // Rules with no trigger_type are dropped and can never be returned.
                if (rule.TriggerId != null)
                {
                    // Several rules with the same trigger type are kept together, in file order.
                    if (!_rules.ContainsKey(rule.TriggerId)) 
                        _rules[rule.TriggerId] = new List<BgEffectTriggerRule>();
                    _rules[rule.TriggerId].Add(rule);
                }
            }
        }

        /// <summary>
        /// Runs lazily: Fits is checked only as the caller enumerates. An unknown trigger type
        /// yields nothing.
        /// </summary>
        public IEnumerable<BgEffectTriggerRule> GetEffectsToPlay(string triggerType, ParamsDictionary prms) 
        {
            if (_rules.ContainsKey(triggerType))
            {
                foreach (var rule in _rules[triggerType])
                    if (rule.Fits(prms))
                        yield return rule;
            }
        }
    }
}
