/*
 * Checks a rule JSON object against a game event's parameters and returns false at the first
 * condition that fails. Any condition the rule does not contain is skipped. A numeric event
 * parameter that is missing counts as 0, so a rule that asks for a minimum above 0 fails on an
 * event that lacks that parameter.
 */
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Effects
{
	/// <summary>
	/// Decides whether a background effect rule applies to a game event. Every condition the rule
	/// names must hold: card_id equal, units_count reached, amount reached and within
	/// min_amount..max_amount, and the frequency roll (0..1) passed.
	/// </summary>
	public class TriggerRuleChecker
	{
		public virtual bool Fits(JSONObject rule, ParamsDictionary prms)
		{
			if (rule == null)
			{
				return false;
			}

			if (rule.HasField(BgEffectTriggerRule.KEY_CARD_ID))
			{
				string cardId = null;
				rule.GetField(ref cardId, BgEffectTriggerRule.KEY_CARD_ID);
				// A missing or non-string card_id in the event casts to null, and null differs
				// from any non-null card id in the rule.
				if (cardId != (prms.GetParam(BgEffectTriggerRule.KEY_CARD_ID) as string))
				{
					return false;
				}
			}

			if (!AtLeast(rule, BgEffectTriggerRule.KEY_UNITS_COUNT, prms, BgEffectTriggerRule.KEY_UNITS_COUNT))
			{
				return false;
			}
			if (!AtLeast(rule, BgEffectTriggerRule.KEY_AMOUNT, prms, BgEffectTriggerRule.KEY_AMOUNT))
			{
				return false;
			}
			// Both min_amount and amount are compared with the event's amount. For example, a rule
			// with amount 3 and min_amount 5 needs an amount of at least 5.
			if (!AtLeast(rule, BgEffectTriggerRule.KEY_MIN_AMOUNT, prms, BgEffectTriggerRule.KEY_AMOUNT))
			{
				return false;
			}
			if (rule.HasField(BgEffectTriggerRule.KEY_MAX_AMOUNT))
			{
				double max = 0;
				rule.GetField(ref max, BgEffectTriggerRule.KEY_MAX_AMOUNT);
				if (GetNumber(prms, BgEffectTriggerRule.KEY_AMOUNT) > max)
				{
					return false;
				}
			}

			if (rule.HasField(BgEffectTriggerRule.KEY_FREQUENCY))
			{
				double frequency = 1;
				rule.GetField(ref frequency, BgEffectTriggerRule.KEY_FREQUENCY);
				// Random.value lies in 0..1, so frequency 0.25 passes about one call in four, and
				// 1 or more always passes. The roll is taken only once every other condition has
				// held.
				if (Random.value > frequency)
				{
					return false;
				}
			}
			return true;
		}

		private static bool AtLeast(JSONObject rule, string ruleKey, ParamsDictionary prms, string paramKey)
		{
			if (!rule.HasField(ruleKey))
			{
				return true;
			}
			double min = 0;
			rule.GetField(ref min, ruleKey);
			return GetNumber(prms, paramKey) >= min;
		}

		private static double GetNumber(ParamsDictionary prms, string key)
		{
			var value = prms.GetParam(key);
			if (value == null)
			{
				return 0;
			}
			// Boxed numbers and numeric strings convert. A value that cannot be converted throws
			// instead of failing the rule.
			return System.Convert.ToDouble(value);
		}
	}
}
