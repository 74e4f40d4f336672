// Stand-in for the HOTween plug-in (Holoville.HOTween.Core): the plugs for the engine's value types and the engine checks.
using System;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    /// <summary>Registers the engine value types that can be tweened, and wraps the engine calls HOTween needs.</summary>
    internal static class UnityPlugs
    {
        /// <summary>
        /// Only these four engine types get plugs here. HOTween also tweens other engine types,
        /// such as Vector4 and Rect, which in this stub fall to the plug that sets the end value
        /// when the tween ends.
        /// </summary>
        internal static void RegisterAll()
        {
            ValuePlug.Register(typeof(Vector2), new Vector2Plug());
            ValuePlug.Register(typeof(Vector3), new Vector3Plug());
            ValuePlug.Register(typeof(Color), new ColorPlug());
            ValuePlug.Register(typeof(Quaternion), new QuaternionPlug());
        }

        /// <summary>True for an engine object that has been destroyed (it reads as null through the engine's ==).</summary>
        internal static bool IsDeadEngineObject(object target)
        {
            UnityEngine.Object engineObject = target as UnityEngine.Object;
            return !ReferenceEquals(engineObject, null) && engineObject == null;
        }

        internal static void Warn(string message)
        {
            Debug.LogWarning(message);
        }

        internal static void Error(Exception e)
        {
            Debug.LogException(e);
        }
    }

    internal sealed class Vector2Plug : ValuePlug
    {
        internal override object Convert(object value)
        {
            if (value is Vector2)
            {
                return value;
            }
            if (value is Vector3)
            {
                return (Vector2)(Vector3)value;
            }
            return null;
        }

        internal override object Add(object a, object b)
        {
            return (Vector2)a + (Vector2)b;
        }

        internal override object Lerp(object a, object b, float t)
        {
            Vector2 from = (Vector2)a;
            Vector2 to = (Vector2)b;
            return new Vector2(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t);
        }
    }

    internal sealed class Vector3Plug : ValuePlug
    {
        internal override object Convert(object value)
        {
            return ToVector3(value);
        }

        internal override object Add(object a, object b)
        {
            return (Vector3)a + (Vector3)b;
        }

        internal override object Lerp(object a, object b, float t)
        {
            return LerpVector3((Vector3)a, (Vector3)b, t);
        }

        internal static object ToVector3(object value)
        {
            if (value is Vector3)
            {
                return value;
            }
            if (value is Vector2)
            {
                return (Vector3)(Vector2)value;
            }
            if (value is Vector4)
            {
                return (Vector3)(Vector4)value;
            }
            return null;
        }

        internal static Vector3 LerpVector3(Vector3 from, Vector3 to, float t)
        {
            return new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
        }
    }

    internal sealed class ColorPlug : ValuePlug
    {
        internal override object Convert(object value)
        {
            if (value is Color)
            {
                return value;
            }
            if (value is Color32)
            {
                return (Color)(Color32)value;
            }
            if (value is Vector4)
            {
                return (Color)(Vector4)value;
            }
            return null;
        }

        internal override object Add(object a, object b)
        {
            return (Color)a + (Color)b;
        }

        internal override object Lerp(object a, object b, float t)
        {
            Color from = (Color)a;
            Color to = (Color)b;
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    /// <summary>Rotations are tweened as euler angles (the value given may be euler angles or a rotation).</summary>
    internal sealed class QuaternionPlug : ValuePlug
    {
        internal override object Read(object memberValue)
        {
            return ((Quaternion)memberValue).eulerAngles;
        }

        internal override object Write(object workingValue)
        {
            return Quaternion.Euler((Vector3)workingValue);
        }

        internal override object Convert(object value)
        {
            if (value is Quaternion)
            {
                return ((Quaternion)value).eulerAngles;
            }
            return Vector3Plug.ToVector3(value);
        }

        internal override object Add(object a, object b)
        {
            return (Vector3)a + (Vector3)b;
        }

        internal override object Lerp(object a, object b, float t)
        {
            return Vector3Plug.LerpVector3((Vector3)a, (Vector3)b, t);
        }
    }
}
