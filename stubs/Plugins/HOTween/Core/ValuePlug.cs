// Stand-in for the HOTween plug-in (Holoville.HOTween.Core): how each tweened value type is converted, added and interpolated.
using System;
using System.Collections.Generic;

namespace Holoville.HOTween.Core
{
    /// <summary>
    /// The arithmetic of one member type. A plug works on a "working" value, which is the member's
    /// own value except for rotations (tweened as euler angles).
    /// </summary>
    internal abstract class ValuePlug
    {
        private static readonly Dictionary<Type, ValuePlug> _plugs = new Dictionary<Type, ValuePlug>();

        static ValuePlug()
        {
            Register(typeof(float), new FloatPlug());
            Register(typeof(double), new DoublePlug());
            Register(typeof(int), new IntPlug());
            UnityPlugs.RegisterAll();
        }

        internal static void Register(Type memberType, ValuePlug plug)
        {
            _plugs[memberType] = plug;
        }

        /// <summary>The plug for a member type; values with no in-between get one that sets the end value when the tween ends.</summary>
        internal static ValuePlug For(Type memberType)
        {
            ValuePlug plug;
            if (_plugs.TryGetValue(memberType, out plug))
            {
                return plug;
            }
            return new SnapPlug(memberType);
        }

        /// <summary>The member value as a working value.</summary>
        internal virtual object Read(object memberValue)
        {
            return memberValue;
        }

        /// <summary>The working value as a member value.</summary>
        internal virtual object Write(object workingValue)
        {
            return workingValue;
        }

        /// <summary>The value given to Prop as a working value; null when it cannot be one.</summary>
        internal abstract object Convert(object value);

        internal abstract object Add(object a, object b);

        /// <summary>a + (b - a) * t, t not clamped.</summary>
        internal abstract object Lerp(object a, object b, float t);

        /// <summary>Like Lerp, but exactly a at 0 and exactly b at 1.</summary>
        internal object Interpolate(object a, object b, float t)
        {
            if (t == 0f)
            {
                return a;
            }
            if (t == 1f)
            {
                return b;
            }
            return Lerp(a, b, t);
        }

        protected static bool TryNumber(object value, out double number)
        {
            if (value is float || value is double || value is int || value is long || value is short
                || value is byte || value is uint || value is ulong || value is decimal || value is sbyte || value is ushort)
            {
                number = System.Convert.ToDouble(value);
                return true;
            }
            number = 0.0;
            return false;
        }
    }

    internal sealed class FloatPlug : ValuePlug
    {
        internal override object Convert(object value)
        {
            double number;
            return TryNumber(value, out number) ? (object)(float)number : null;
        }

        internal override object Add(object a, object b)
        {
            return (float)a + (float)b;
        }

        internal override object Lerp(object a, object b, float t)
        {
            float from = (float)a;
            return from + ((float)b - from) * t;
        }
    }

    internal sealed class DoublePlug : ValuePlug
    {
        internal override object Convert(object value)
        {
            double number;
            return TryNumber(value, out number) ? (object)number : null;
        }

        internal override object Add(object a, object b)
        {
            return (double)a + (double)b;
        }

        internal override object Lerp(object a, object b, float t)
        {
            double from = (double)a;
            return from + ((double)b - from) * t;
        }
    }

    /// <summary>Integers are tweened as numbers and rounded to the nearest whole value when written.</summary>
    internal sealed class IntPlug : ValuePlug
    {
        internal override object Read(object memberValue)
        {
            return (double)(int)memberValue;
        }

        internal override object Write(object workingValue)
        {
            return (int)Math.Round((double)workingValue, MidpointRounding.AwayFromZero);
        }

        internal override object Convert(object value)
        {
            double number;
            return TryNumber(value, out number) ? (object)number : null;
        }

        internal override object Add(object a, object b)
        {
            return (double)a + (double)b;
        }

        internal override object Lerp(object a, object b, float t)
        {
            double from = (double)a;
            return from + ((double)b - from) * t;
        }
    }

    /// <summary>A value with no in-between (bool, string, ...): it keeps its start value and takes the end value once the factor reaches 1.</summary>
    internal sealed class SnapPlug : ValuePlug
    {
        private readonly Type _memberType;

        internal SnapPlug(Type memberType)
        {
            _memberType = memberType;
        }

        internal override object Convert(object value)
        {
            if (value == null)
            {
                return _memberType.IsValueType ? null : value;
            }
            if (_memberType.IsInstanceOfType(value))
            {
                return value;
            }
            try
            {
                return System.Convert.ChangeType(value, _memberType);
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal override object Add(object a, object b)
        {
            return b;
        }

        internal override object Lerp(object a, object b, float t)
        {
            return t >= 1f ? b : a;
        }
    }
}
