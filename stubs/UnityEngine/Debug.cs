// Stand-in for the Unity engine (UnityEngine): the Debug log calls, not the real engine. Every message
// goes to EngineDriver.WriteLog, which raises EngineDriver.Logged (and prints when asked).
namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message) => message == null ? "Null" : message.ToString();
		public static void Log(object message) => EngineDriver.WriteLog(Text(message));
		public static void LogWarning(object message) => EngineDriver.WriteLog(Text(message));
		public static void LogError(object message) => EngineDriver.WriteLog(Text(message));
	}
}
