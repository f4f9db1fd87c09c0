/*
 * Wraps UnityEngine.Debug behind IDebug, adding a shared ShowTestMessages switch and rich-text
 * colour markup. The general methods take an isTest flag and drop a message only when that flag is
 * set while ShowTestMessages is off. The specialised methods for server loads, harvester,
 * retain/release and command output take no flag and print only while ShowTestMessages is on. Each
 * message is built with a StringBuilder and handed to Unity's console in a single call.
 */
using System.Diagnostics;
using System.Text;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using UnityEngine;

namespace Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.impl {
    public class Debug : IDebug {
        public bool ShowTestMessages { get; set; }

        public void Log(object obj, bool isTest = false) {
            // Test messages appear only while ShowTestMessages is true; non-test messages always
            // pass this check.
            if(isTest && !ShowTestMessages) return;

            UnityEngine.Debug.Log(obj);
        }

        /// <summary>
        /// ToHtmlStringRGBA yields eight hex digits including alpha, so Color.red wraps obj as
        /// &lt;color=#FF0000FF&gt;obj&lt;/color&gt;.
        /// </summary>
        public void Log(object obj, Color color, bool isTest = false) {
            if(isTest && !ShowTestMessages) return;

            var message = new StringBuilder();
            message.Append("<color=#");
            message.Append(ColorUtility.ToHtmlStringRGBA(color));
            message.Append(">");
            message.Append(obj);
            message.Append("</color>");
            UnityEngine.Debug.Log(message.ToString());
        }

        public void LogError(object obj, bool isTest = false, StackFrame stackFrame = null) {
            if(isTest && !ShowTestMessages) return;

            // Without a stack frame, only the object is logged, prefixed with "Error: ". With one,
            // the frame's file, method and line are appended on separate lines, e.g. Error: x, a
            // blank line, then File: a.cs, Method: ..., Line: 42.
            if(stackFrame == null)
                UnityEngine.Debug.LogError("Error: " + obj);
            else {
                StringBuilder message = new StringBuilder();
                message.Append("Error: ");
                message.Append(obj);
                message.Append("\n\nFile: ");
                message.Append(stackFrame.GetFileName());
                message.Append(",\nMethod: ");
                message.Append(stackFrame.GetMethod());
                message.Append(",\nLine: ");
                message.Append(stackFrame.GetFileLineNumber());
                message.Append("\n\n");
                UnityEngine.Debug.Log(message.ToString());
            }
        }

        public void LogWarning(object obj, bool isTest = false) {
            if(isTest && !ShowTestMessages) return;

            UnityEngine.Debug.LogWarning(obj);
        }

        public void LogSuccessServerCommunicatorRequest(object whatWasLoaded) {
            if(!ShowTestMessages) return;

            var message = new StringBuilder();
            message.Append("<color=#63B8FF>Success ");
            message.Append(whatWasLoaded);
            message.Append(" loading!</color>");
            UnityEngine.Debug.Log(message.ToString());
        }

        public void LogHarvesterMessage(object messageText) {
            if(!ShowTestMessages) return;

            var message = new StringBuilder();
            message.Append("<color=orange> Харвестер: ");
            message.Append(messageText);
            message.Append("</color>");
            UnityEngine.Debug.Log(message.ToString());
        }

        public void LogCommandRetrainRelease(object command, bool retain) {
            if(!ShowTestMessages) return;

            var message = new StringBuilder();
            message.Append("<color=green>");
            message.Append(command);
            // A true retain appends " retain" and false appends " release"; either way the colour
            // tag is closed.
            message.Append(retain ? " retain</color>" : " release</color>");
            UnityEngine.Debug.Log(message.ToString());
        }

        public void LogCommand(object command) {
            if(!ShowTestMessages) return;

            var message = new StringBuilder();
            message.Append("<color=lime>");
            message.Append(command);
            message.Append(" executed</color>");
            UnityEngine.Debug.Log(message.ToString());
        }
    }
}
