// Stand-in for Unity's UnityEngine.Assertions.Assert: a failed assertion logs an error (or throws when raiseExceptions).
using System;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage)
        {
        }
    }

    /// <summary>
    /// Unity marks these methods Conditional on UNITY_ASSERTIONS, so calls to them vanish from
    /// builds without that symbol; this stub has no such attribute, so every call is evaluated.
    /// </summary>
    public static class Assert
    {
        public static bool raiseExceptions { get; set; }

        private static void Fail(string message, string userMessage)
        {
            if (raiseExceptions)
            {
                throw new AssertionException(message, userMessage);
            }
            Debug.LogError("Assertion failed: " + message + (userMessage == null ? "" : "\n" + userMessage));
        }

        public static void IsTrue(bool condition)
        {
            IsTrue(condition, null);
        }

        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
            {
                Fail("Value was False", message);
            }
        }

        public static void IsFalse(bool condition)
        {
            IsFalse(condition, null);
        }

        public static void IsFalse(bool condition, string message)
        {
            if (condition)
            {
                Fail("Value was True", message);
            }
        }

        public static void IsNotNull(object value)
        {
            IsNotNull(value, null);
        }

        public static void IsNotNull(object value, string message)
        {
            Object unityObject = value as Object;
            if (value == null || (!ReferenceEquals(unityObject, null) && unityObject == null))
            {
                Fail("Value was Null", message);
            }
        }
    }
}
