/*
 * Derives a repeatable float from a string seed and an integer modifier, roughly in the range -1
 * to 1.
 */
using UnityEngine;

namespace Assets.Scripts.Engine
{
    public class FakeRandomizer : SimpleSingleton<FakeRandomizer>
    {
        public FakeRandomizer()
        {
        }

        public float GetRandomFloat(string seed, int modifier)
        {
            int res = 1 + Mathf.Abs(modifier);
            foreach (char c in seed)
            {
                if (res == 0)
                {
                    res = 1;
                }
                // Products wrap on int overflow, and the zero reset keeps the product from
                // sticking at 0. For seed "a" and modifier 0: 1×97=97, ~97=−98, ×97=−9506, giving
                // a result of about −4.4e-6.
                res *= c;
                res = ~res;
                res *= c;
            }
            return res * 1.0f / int.MaxValue;
        }
    }
}
