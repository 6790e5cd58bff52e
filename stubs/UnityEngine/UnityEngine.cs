// Stand-in for Unity's UnityEngine, the host that this package runs in and that is not to be had
// outside the Unity editor. It holds only the members the package calls: ScriptableObject, the
// serializer and asset menu attributes, and Debug, which writes each message to the console.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Base class of the package's assets; the game fills their serialized fields.
	/// </summary>
	public class ScriptableObject
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeReference : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}

	/// <summary>
	/// Writes messages to the console, warnings and errors to the error stream with their level.
	/// </summary>
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine($"Warning: {message}");
		public static void LogError(object message) => Console.Error.WriteLine($"Error: {message}");
		public static void LogException(Exception exception) => Console.Error.WriteLine($"Exception: {exception}");
	}
}
