/*
 * Tests NumericParam.ParamValue against Number by EqualityType; the type names how the param
 * relates to Number.
 */
using UnityEngine;

namespace Assets.Scripts.Effects
{
    public class Condition : MonoBehaviour
    {
        public NumericParamEntityInfo NumericParam;
        public EqualityType EqualityType;

        public int Number;

        /// <summary>
        /// With Number 3 and a param of 2, Less checks 3 &gt; 2 and gives true. An unrecognised
        /// type always fits.
        /// </summary>
        public bool Fit()
        {
            switch (EqualityType)
            {
                case EqualityType.Equals:
                    return Number == NumericParam.ParamValue;
                case EqualityType.Less:
                    return Number > NumericParam.ParamValue;
                case EqualityType.LessOrEquals:
                    return Number >= NumericParam.ParamValue;
                case EqualityType.More:
                    return Number < NumericParam.ParamValue;
                case EqualityType.MoreOrEquals:
                    return Number <= NumericParam.ParamValue;
                default:
                    return true;
            }
        }
    }
}
