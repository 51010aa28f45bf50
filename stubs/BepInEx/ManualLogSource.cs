// Stand-in for the mod loader's (BepInEx's) log source: each message goes to the console as
// "[Level  :Source] message".
using System;

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public string SourceName { get; }

        public ManualLogSource(string sourceName)
        {
            SourceName = sourceName;
        }

        public void LogFatal(object data) => Log("Fatal", data);
        public void LogError(object data) => Log("Error", data);
        public void LogWarning(object data) => Log("Warning", data);
        public void LogMessage(object data) => Log("Message", data);
        public void LogInfo(object data) => Log("Info", data);
        public void LogDebug(object data) => Log("Debug", data);

        private void Log(string level, object data)
        {
            Console.WriteLine("[" + level.PadRight(7) + ":" + SourceName + "] " + data);
        }
    }
}
