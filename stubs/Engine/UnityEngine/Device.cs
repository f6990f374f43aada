// Stands in for the Unity engine: SystemInfo, Profiler, Caching and AndroidJavaObject on a device without those features.
using System;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		// The machine's memory in MB.
		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}
	}

	public sealed class Profiler
	{
		// A build without the profiler reports 0.
		public static uint usedHeapSize { get { return 0; } }
	}

	public class Caching
	{
		// Nothing is cached, so there is nothing to clean.
		public static bool CleanCache() { return true; }
	}

	// No Java runtime: the calls do nothing.
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}
	}
}
