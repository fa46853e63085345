using UnityEngine;

public static class tk2dUITime
{
	private static double lastRealTime = 0.0;
	private static float _deltaTime = 1.0f / 60.0f;

	public static float deltaTime { get { return _deltaTime; } }
	
	public static void Init()
	{
		lastRealTime = Time.realtimeSinceStartup;
		_deltaTime = Time.maximumDeltaTime;
	}
	public static void Update()
	{
		float currentRealTime = Time.realtimeSinceStartup;	// this certainly isn't the most accurate, but it's safe from getting stuck by Time.timeScale = 0
		if (Time.timeScale < 0.001f)
		{
			float deltaRealTime = (float)(currentRealTime - lastRealTime);
			// While paused, real elapsed time is used, capped at 1/15 s so a long stall doesn't
			// make animations jump.
			_deltaTime = Mathf.Min(1.0f / 15.0f, deltaRealTime);
		}
		else
			_deltaTime = Time.deltaTime / Time.timeScale;
		// Updated every frame, even unpaused, so the paused branch measures just one frame.
		lastRealTime = currentRealTime;
	}
}
