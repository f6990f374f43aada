// Stands in for the Unity engine: Time, simulated one frame of 1/targetFrameRate at a time.
namespace UnityEngine
{
	public class Time
	{
		internal static int frameCount;
		static double scaled, real;

		public static float time { get { return (float)scaled; } }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance()
		{
			double frame = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
			frameCount++;
			deltaTime = (float)(frame * timeScale);
			scaled += frame * timeScale;
			real += frame;
		}

		internal static void Reset()
		{
			frameCount = 0;
			scaled = real = 0;
			deltaTime = 0f;
			timeScale = 1f;
		}
	}
}
