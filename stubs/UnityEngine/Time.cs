// Stand-in for the Unity engine's Time: the host's frame clock (Host.Frame advances it).
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		internal static int frameCount { get; private set; }
		/// <summary>
		/// Any value, even a negative one, is kept here. Unity rejects a scale outside zero to one
		/// hundred.
		/// </summary>
		public static float timeScale { get { return scale; } set { scale = value; } }

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt * scale;
			time += deltaTime;
			realtimeSinceStartup += dt;
		}

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			scale = 1f;
		}
	}
}
