// Stand-in for UnityEngine (Unity is not rebuilt): Application, Screen, SleepTimeout, SystemInfo and PlayerPrefs (in memory).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        private static string s_persistentDataPath;

        /// <summary>
        /// These are fixed values here, with isPlaying always true and isEditor always false,
        /// whereas Unity gives false for isPlaying in the editor outside Play mode and true for
        /// isEditor in the editor.
        /// </summary>
        public static bool isPlaying => true;
        public static bool isEditor => false;

        /// <summary>
        /// A fresh folder of this process under the temp folder (a new install each run, like the in-memory PlayerPrefs);
        /// PlayerLoopHost.Reset empties it, and it is removed when the process exits.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    string root = Path.Combine(Path.GetTempPath(), "AllaVex-" + Environment.ProcessId);
                    s_persistentDataPath = Path.Combine(root, "persistent");
                    Directory.CreateDirectory(s_persistentDataPath);
                    AppDomain.CurrentDomain.ProcessExit += (_, _) =>
                    {
                        try { Directory.Delete(root, true); } catch (Exception) { }
                    };
                }
                else if (!Directory.Exists(s_persistentDataPath))
                {
                    Directory.CreateDirectory(s_persistentDataPath);
                }
                return s_persistentDataPath;
            }
        }

        /// <summary>No process exit here: sets PlayerLoopHost.QuitRequested (Run stops on it).</summary>
        public static void Quit()
        {
            PlayerLoopHost.QuitRequested = true;
        }

        /// <summary>Nothing is opened; the host can read PlayerLoopHost.LastOpenedUrl.</summary>
        public static void OpenURL(string url)
        {
            PlayerLoopHost.LastOpenedUrl = url;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var handler = logMessageReceived;
            if (handler == null) return;
            try { handler(condition, stackTrace, type); }
            catch (Exception e) { Console.Out.WriteLine("[Exception] in logMessageReceived: " + e); }
        }

        internal static void ClearPersistentData()
        {
            if (s_persistentDataPath == null || !Directory.Exists(s_persistentDataPath)) return;
            foreach (string f in Directory.GetFiles(s_persistentDataPath)) { try { File.Delete(f); } catch (Exception) { } }
            foreach (string d in Directory.GetDirectories(s_persistentDataPath)) { try { Directory.Delete(d, true); } catch (Exception) { } }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size and dpi are fixed at 1920 by 1080 and 96 here, unlike Unity, which reports
        /// the actual screen or window size and the device's dpi.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static float dpi => 96f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Every machine gets the same fixed string here, unlike Unity, where the value differs
        /// from device to device.
        /// </summary>
        public static string deviceUniqueIdentifier => "0f3c1d5e8a9b4c7d2e6f1a3b5c7d9e0f2a4b6c8d";
        public static string deviceModel => "AllaVex stand-in";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    /// <summary>In memory only: every process (and every PlayerLoopHost.Reset) starts empty.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { lock (s_values) s_values[key] = value; }
        public static void SetFloat(string key, float value) { lock (s_values) s_values[key] = value; }
        public static void SetString(string key, string value) { lock (s_values) s_values[key] = value ?? ""; }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);

        public static bool HasKey(string key) { lock (s_values) return s_values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_values) s_values.Remove(key); }
        public static void DeleteAll() { lock (s_values) s_values.Clear(); }
        public static void Save() { }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (s_values) return s_values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }
    }
}
