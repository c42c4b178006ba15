/*
 * Produces pseudo-random numbers from one uint state. Each Next call multiplies the state by
 * 16807, reduces it modulo uint.MaxValue, and returns the new state divided by uint.MaxValue as a
 * float. The integer, bracket and vector helpers all draw from Next, so each one advances the
 * shared sequence. A seed of zero stays zero, so every later Next returns 0.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine
{
	public class PixRandom
	{
		uint seed;


		public PixRandom()
		{
			RandomizeSeed();
		}

		public PixRandom(uint seed)
		{
			SetSeed(seed);
		}

		public void RandomizeSeed()
		{
			seed = (uint) (System.DateTime.Now.Ticks % uint.MaxValue);
		}

		public void SetSeed(uint newSeed)
		{
			seed = newSeed;
		}

		public uint GetSeed()
		{
			return seed;
		}

		public float Next()
		{
			seed = (seed * 16807) % uint.MaxValue;
			return ((float) seed) / ((float) (uint.MaxValue));
		}

		public int Next(int maxValue)
		{
			// Truncates the float draw: Next 0.42 with maxValue 10 gives 4.
			return ((int) (Next() * maxValue));
		}

		public float RandomBracket(float midPoint, float delta)
		{
			// Example: midpoint 5, delta 2 and a draw of 0.25 give 3 + 1 = 4.
			return midPoint - delta + Next() * delta * 2;
		}

		public float RandomBracket(float midPoint, float minDelta, float maxDelta)
		{
			float delta = minDelta + Next() * (maxDelta - minDelta);
			// The offset lies between minDelta and maxDelta, and a second draw picks its side.
			// When maxDelta is not below minDelta, results stay at least minDelta away from the
			// midpoint.
			if (Next() < 0.5f) return (midPoint + delta);
			else return (midPoint - delta);
		}

		public Vector2 RandomVector(float minLength, float maxLengh)
		{
			float length = minLength + Next() * (maxLengh - minLength);
			// The second draw, scaled by 6.2831855, spans a full turn in radians for the
			// direction.
			return (PixUtil.GetAngleUnitVector(Next() * 6.2831855f) * length);
		}

		public Vector3 RandomVector3(float minLength, float maxLengh)
		{
			float length = minLength + Next() * (maxLengh - minLength);
			Vector3 newVector = new Vector3(-0.5f) + new Vector3(Next(), Next(), Next());
			newVector.Normalize();
			return (newVector * length);
		}
	}
}
