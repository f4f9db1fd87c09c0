// Stand-in for UnityEngine (Unity is not rebuilt): the small namespaces and platform bits the game names —
// UnityEngine.SocialPlatforms (IUserProfile, ILocalUser), UnityEngine.Analytics (records nothing, answers Ok),
// UnityEngine.Assertions (Assert throwing AssertionException), UnityEngine.AI (NavMeshAgent, moves nothing), and
// AndroidJavaClass / AndroidJavaObject (there is no Java: every call answers the default value).
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        IUserProfile[] friends { get; }
        bool authenticated { get; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2, TooManyItems = 3, SizeLimitReached = 4, TooManyRequests = 5, InvalidData = 6, UnsupportedPlatform = 7 }

    public static class Analytics
    {
        public static bool enabled { get; set; } = true;
        public static bool limitUserTracking { get; set; }
        public static bool deviceStatsEnabled { get; set; }

        /// <summary>
        /// Every overload returns Ok here and neither sends nor queues anything, whereas Unity
        /// submits the event to the Analytics service and can answer failures such as
        /// NotInitialized or AnalyticsDisabled.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName) => AnalyticsResult.Ok;
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) => AnalyticsResult.Ok;
        public static AnalyticsResult CustomEvent(string customEventName, Vector3 position) => AnalyticsResult.Ok;
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency) => AnalyticsResult.Ok;
        public static AnalyticsResult SetUserId(string userId) => AnalyticsResult.Ok;
        public static AnalyticsResult FlushEvents() => AnalyticsResult.Ok;
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        private readonly string m_UserMessage;

        public AssertionException(string message, string userMessage) : base(message)
        {
            m_UserMessage = userMessage;
        }

        public override string Message => m_UserMessage == null ? base.Message : base.Message + "\n" + m_UserMessage;
    }

    public static class Assert
    {
        public static bool raiseExceptions = true;

        private static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogError(message + (userMessage != null ? "\n" + userMessage : ""));
        }

        public static void IsTrue(bool condition) => IsTrue(condition, null);
        /// <summary>
        /// Every Assert check here runs in any build, whereas Unity marks these methods conditional
        /// on UNITY_ASSERTIONS, so their calls are dropped from builds without that symbol.
        /// </summary>
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition) => IsFalse(condition, null);
        public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }

        public static void IsNull<T>(T value) where T : class => IsNull(value, null);
        public static void IsNull<T>(T value, string message) where T : class
        {
            if (!IsNullLike(value)) Fail("Value was not Null", message);
        }

        public static void IsNotNull<T>(T value) where T : class => IsNotNull(value, null);
        public static void IsNotNull<T>(T value, string message) where T : class
        {
            if (IsNullLike(value)) Fail("Value was Null", message);
        }

        public static void AreEqual<T>(T expected, T actual) => AreEqual(expected, actual, null);
        public static void AreEqual<T>(T expected, T actual, string message)
        {
            if (!Same(expected, actual)) Fail($"Values are not equal.\nExpected: {expected} == {actual}", message);
        }

        public static void AreNotEqual<T>(T expected, T actual) => AreNotEqual(expected, actual, null);
        public static void AreNotEqual<T>(T expected, T actual, string message)
        {
            if (Same(expected, actual)) Fail($"Values are equal.\nExpected: {expected} != {actual}", message);
        }

        public static void AreApproximatelyEqual(float expected, float actual) => AreApproximatelyEqual(expected, actual, 1E-05f, null);
        public static void AreApproximatelyEqual(float expected, float actual, string message) => AreApproximatelyEqual(expected, actual, 1E-05f, message);
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance) => AreApproximatelyEqual(expected, actual, tolerance, null);
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance, string message)
        {
            if (Math.Abs(actual - expected) > tolerance) Fail($"Values are not close enough.\nExpected: {expected} == {actual}", message);
        }

        // a destroyed UnityEngine.Object counts as null, as in Unity
        private static bool IsNullLike(object value) => value is Object o ? o == null : value == null;

        private static bool Same<T>(T a, T b)
        {
            if (a is Object ua && b is Object ub) return ua == ub;
            if (IsNullLike(a) || IsNullLike(b)) return IsNullLike(a) && IsNullLike(b);
            return EqualityComparer<T>.Default.Equals(a, b);
        }
    }
}

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }

    /// <summary>There is no nav mesh: an agent keeps its destination and never moves.</summary>
    public sealed class NavMeshAgent : Behaviour
    {
        public Vector3 destination { get; set; }
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool isOnNavMesh => false;
        public bool hasPath => false;
        public bool pathPending => false;
        public float remainingDistance => 0f;
        /// <summary>
        /// This stub only stores the target and returns false, whereas Unity requests a path and
        /// returns true when the request succeeds.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; return false; }
        /// <summary>
        /// This stub always moves the transform and returns true, whereas Unity returns false when
        /// it cannot place the agent on a nav mesh near the position.
        /// </summary>
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; return true; }
        public void ResetPath() { }
    }
}

namespace UnityEngine
{
    /// <summary>There is no Java VM: constructing works, every call does nothing and answers default(T).</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }

        internal string ClassName { get; }

        public void Call(string methodName, params object[] args) { }
        /// <summary>
        /// This stub returns default(T) without calling anything, whereas Unity invokes the named
        /// Java method through JNI on Android.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) => default;
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T Get<T>(string fieldName) => default;
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) => default;
        public void SetStatic<T>(string fieldName, T val) { }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
