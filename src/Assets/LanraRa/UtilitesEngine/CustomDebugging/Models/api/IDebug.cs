/*
 * Declares a logger with plain, colored, error and warning output. An isTest flag marks test
 * messages alongside the ShowTestMessages switch. The logger also has dedicated entries for server
 * requests, commands and harvester messages.
 */
using UnityEngine;

namespace Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api
{
    public interface IDebug
    {
        bool ShowTestMessages { get; set; }

        void Log(object obj, bool isTest = false);

        void Log(object obj, Color color, bool isTest = false);

        void LogError(object obj, bool isTest = false, System.Diagnostics.StackFrame stackFrame = null);

        void LogWarning(object obj, bool isTest = false);
        void LogSuccessServerCommunicatorRequest(object whatWasLoaded);
        void LogCommandRetrainRelease(object command, bool retain);
        void LogCommand(object command);

        void LogHarvesterMessage(object messageText);
    }
}
