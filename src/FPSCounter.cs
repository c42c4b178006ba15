/*
 * Averages frame durations over a window of accumulated seconds and publishes two rates when the
 * window fills: the mean frames per second and the rate implied by the slowest frame. Callers pass
 * each frame's duration to RegisterFrame, and the published values change only when the
 * accumulated time exceeds WindowSeconds, after which the window starts over.
 */
namespace PixelEngine
{
	public class FPSCounter
	{
		float windowSeconds = 0.25f;
		public float WindowSeconds
		{
			get
			{
				return windowSeconds;
			}
			set
			{
				windowSeconds = value;
			}
		}

		private float averageFPS = 0f;
		public float AverageFPS
		{
			get
			{
				return averageFPS;
			}
		}

		private float longestFPS = 0f;
		public float LongestFPS
		{
			get
			{
				return longestFPS;
			}
		}

		private int framesInWindow = 0;

		private float secondsElapsedInWindow = 0f;

		private float longestSoFar = 0f;

		public void RegisterFrame(float secondsElapsed)
		{
			if (secondsElapsed > longestSoFar)
				longestSoFar = secondsElapsed;

			framesInWindow++;
			secondsElapsedInWindow += secondsElapsed;
			if (secondsElapsedInWindow > windowSeconds)
			{
				// With a 0.25 s window and three frames of 0.1 s, the third frame brings the total
				// to 0.3 s, which gives an average of 0.1 s and so 10 FPS.
				float averageSeconds = secondsElapsedInWindow / (float)framesInWindow;
				averageFPS = 1f / averageSeconds;
				longestFPS = 1f / longestSoFar;
				framesInWindow = 0;
				secondsElapsedInWindow = 0f;
				longestSoFar = 0f;
			}
		}
	}
}
