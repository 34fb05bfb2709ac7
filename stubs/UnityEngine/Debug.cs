// Stand-in for the Unity engine (UnityEngine): Debug, printing to EngineHost.Log like Unity's console.
// Not Unity's code.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return false; }
        }

        public static void Log(object message)
        {
            EngineHost.Log(Text(message));
        }

        public static void LogWarning(object message)
        {
            EngineHost.Log("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            EngineHost.Log("Error: " + Text(message));
        }

        // "Type: message" and the first lines of the stack (the engine's reflection frames left out), as
        // the console shows an exception.
        public static void LogException(Exception exception)
        {
            string text = exception.GetType().Name + ": " + exception.Message;
            int shown = 0;
            foreach (string line in (exception.StackTrace ?? string.Empty).Split('\n'))
            {
                string frame = line.Trim();
                if (shown < 3 && frame.Length > 0 && !frame.StartsWith("at System.Reflection.") && !frame.StartsWith("at InvokeStub_"))
                {
                    text += "\n  " + frame;
                    shown++;
                }
            }
            EngineHost.Log(text);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
