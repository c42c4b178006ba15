using System;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
	public static class PixUtil
	{
		/// <summary>
		/// Unclamped: an amount outside 0..1 extrapolates past value1 or value2.
		/// </summary>
		public static float Lerp(float value1, float value2, float amount)
		{
			return value1 + (value2 - value1) * amount;
		}

		/// <summary>
		/// The unit vector at angle radians from the x axis.
		/// </summary>
		public static Vector2 GetAngleUnitVector(float angle)
		{
			return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
		}
	}
}
