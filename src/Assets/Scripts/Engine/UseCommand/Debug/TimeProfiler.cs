/*
 * Times intervals under string names: BeginTimeProfile records realtimeSinceStartup, and
 * EndTimeProfile removes that entry and returns the elapsed seconds, or -1 when no begin is
 * pending.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AllaVex.Debuggin
{
    public static class TimeProfiler
    {
        private static Dictionary<string, float> _profileTime = new Dictionary<string, float>();

        public static void BeginTimeProfile(string name)
        {
            // Calling Begin again with the same name restarts that timer.
            if (_profileTime.ContainsKey(name))
            {
               _profileTime[name] = Time.realtimeSinceStartup;
            }
            else
            {
                _profileTime.Add(name, Time.realtimeSinceStartup);
            }
        }

        public static float EndTimeProfile(string name)
        {
            if (_profileTime.ContainsKey(name))
            {
                var tmp = _profileTime[name];
                _profileTime.Remove(name);

                return Time.realtimeSinceStartup - tmp;
            }

            return -1;
        }

        public static void LogErrorTimeProfile(string name)
        {
            // Because EndTimeProfile removes the entry, logging the same name a second time
            // reports -1.
            Debug.LogError(name + " profile time : " + EndTimeProfile(name));
        }
    }
}
