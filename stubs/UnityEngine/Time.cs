// Stand-in for Unity's Time, in simulated time: the player loop advances it one step a frame.
namespace UnityEngine
{
	public static class Time
	{
		static float s_Time;
		static float s_DeltaTime;
		static float s_TimeScale = 1f;
		public static int frameCount { get; internal set; }

		public static float time
		{
			get { return s_Time; }
		}

		public static float deltaTime
		{
			get { return s_DeltaTime; }
		}

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value; }
		}

		internal static void Advance(float seconds)
		{
			frameCount++;
			s_DeltaTime = seconds * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void ResetClock()
		{
			s_Time = 0f;
			s_DeltaTime = 0f;
			s_TimeScale = 1f;
		}
	}
}
