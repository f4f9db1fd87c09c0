/*
 * Supplies a clock in seconds based on DateTime.Now, counted from the static constructor, which
 * runs on first use of the type. Also exposes a frame delta that an active instance copies from
 * Time.deltaTime.
 */
using System;
using UnityEngine;

namespace Assets.LanraRa.UtilitesEngine {
    public class TimeOptimizator : MonoBehaviour {
        private static DateTime _startTime;

        static TimeOptimizator() {
            _startTime = DateTime.Now;
        }

        public static float RealtimeSinceStartup {
            get {
                var currentTime = DateTime.Now.Subtract(_startTime);
                return (float)currentTime.TotalSeconds;
            }
        }

        public static float DeltaTime { get; private set; }
        
        private void Update() {
            DeltaTime = Time.deltaTime;
        }
    }
}
