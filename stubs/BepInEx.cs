// Stand-in for BepInEx, the mod loader: not the real library. Only what the plug-in calls.
using System;
using System.Reflection;
using BepInEx.Logging;

namespace BepInEx
{
	[AttributeUsage(AttributeTargets.Class)]
	public class BepInPlugin : Attribute
	{
		public BepInPlugin(string GUID, string Name, string Version)
		{
			this.GUID = GUID;
			this.Name = Name;
			this.Version = Version;
		}

		public string GUID { get; }
		public string Name { get; }
		public string Version { get; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class BepInDependency : Attribute
	{
		public enum DependencyFlags
		{
			HardDependency = 1
		}

		public BepInDependency(string DependencyGUID, DependencyFlags Flags)
		{
			this.DependencyGUID = DependencyGUID;
			this.Flags = Flags;
		}

		public string DependencyGUID { get; }
		public DependencyFlags Flags { get; }
	}

	/// <summary>
	/// The logger is named after the plug-in and set on creation, so before Awake runs.
	/// </summary>
	public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
	{
		protected BaseUnityPlugin()
		{
			Logger = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);
		}

		protected ManualLogSource Logger { get; }
	}
}

namespace BepInEx.Logging
{
	public class ManualLogSource
	{
		public ManualLogSource(string sourceName)
		{
			SourceName = sourceName;
		}

		public string SourceName { get; }

		public void LogDebug(object data) => Log("Debug", data);
		public void LogInfo(object data) => Log("Info", data);
		public void LogMessage(object data) => Log("Message", data);
		public void LogWarning(object data) => Log("Warning", data);
		public void LogError(object data) => Log("Error", data);
		public void LogFatal(object data) => Log("Fatal", data);

		/// <summary>
		/// This stub prints every entry straight to the console; the real log source raises an
		/// event for its registered listeners instead.
		/// </summary>
		private void Log(string level, object data) => Console.WriteLine($"[{level,-7}:{SourceName}] {data}");
	}
}
