/*
 * Small helpers: Assert logs an error, or calls onError with null, when a condition is false.
 * Break.Point ignores its arguments and does nothing.
 */
using System;
using UnityEngine;

namespace Assets.LanraRa.Utilities {
    /// <summary>
    /// Класс с полезными функциями, которые являются зависимостями для других методов
    /// </summary>
    internal class Assert {

        public static void Message(bool condition, string errorStr) {
            if (!condition) {
                Debug.LogError(errorStr);
            }
        }

        public static void Run(bool condition, Action<object> onError) {
            if (!condition) {
                onError(null);
            }
        }

    }

    public class Break {
        public static void Point(object dummy1 = null, object dummy2 = null, object dummy3 = null) { }
    }
}
