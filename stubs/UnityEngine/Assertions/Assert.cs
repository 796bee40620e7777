// Stand-in for Unity's UnityEngine.Assertions.Assert: real checks; a failure is logged as an assertion
// (LogType.Assert), or thrown as AssertionException when raiseExceptions is set.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Every check funnels into Fail, which builds the AssertionException before deciding whether
    /// to throw or log, so both paths carry the same text, with the caller's message on its own
    /// line after it.
    /// </summary>
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage)
            : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    /// <summary>
    /// Unity marks these methods [Conditional("UNITY_ASSERTIONS")], so calls vanish from builds
    /// without that symbol; in this stub they always run.
    /// </summary>
    public static class Assert
    {
        public static bool raiseExceptions = false;

        private static void Fail(string message, string userMessage)
        {
            var e = new AssertionException(message, userMessage);
            if (raiseExceptions) throw e;
            Debug.unityLogger.Log(LogType.Assert, e.Message);
        }

        public static void IsTrue(bool condition) => IsTrue(condition, null);

        public static void IsTrue(bool condition, string message)
        {
            if (!condition) Fail("Value was False", message);
        }

        public static void IsFalse(bool condition) => IsFalse(condition, null);

        public static void IsFalse(bool condition, string message)
        {
            if (condition) Fail("Value was True", message);
        }

        public static void AreEqual<T>(T expected, T actual) => AreEqual(expected, actual, null);

        public static void AreEqual<T>(T expected, T actual, string message)
        {
            if (!AreSame(expected, actual)) Fail("Values are not equal.\nExpected: " + expected + " == " + actual, message);
        }

        public static void AreNotEqual<T>(T expected, T actual) => AreNotEqual(expected, actual, null);

        public static void AreNotEqual<T>(T expected, T actual, string message)
        {
            if (AreSame(expected, actual)) Fail("Values are equal.\nExpected: " + expected + " != " + actual, message);
        }

        private static bool AreSame<T>(T a, T b)
        {
            if (a is Object || b is Object) return (a as Object) == (b as Object);
            return EqualityComparer<T>.Default.Equals(a, b);
        }

        public static void AreApproximatelyEqual(float expected, float actual) => AreApproximatelyEqual(expected, actual, null, 0.00001f);
        public static void AreApproximatelyEqual(float expected, float actual, string message) => AreApproximatelyEqual(expected, actual, message, 0.00001f);
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance) => AreApproximatelyEqual(expected, actual, null, tolerance);

        public static void AreApproximatelyEqual(float expected, float actual, string message, float tolerance)
        {
            if (Math.Abs(actual - expected) > tolerance) Fail("Values are not close enough.\nExpected: " + expected + " == " + actual, message);
        }

        public static void IsNull<T>(T value) where T : class => IsNull(value, null);

        public static void IsNull<T>(T value, string message) where T : class
        {
            bool isNull = value is Object o ? o == null : value == null;
            if (!isNull) Fail("Value was not Null", message);
        }

        public static void IsNotNull<T>(T value) where T : class => IsNotNull(value, null);

        public static void IsNotNull<T>(T value, string message) where T : class
        {
            bool isNull = value is Object o ? o == null : value == null;
            if (isNull) Fail("Value was Null", message);
        }
    }
}
