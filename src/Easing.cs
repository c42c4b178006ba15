/*
 * Maps a progress value, normally 0 to 1, onto eased curves. The acceleration overload of Ease
 * picks an ease-in curve for positive values and ease-out for negative ones, then blends it with
 * the linear step using the magnitude of acceleration. The other entry points dispatch on
 * EasingFunction to the private Sine and Power helpers. Step and Linear are handled inline, and
 * any other EasingFunction value throws NotImplementedException.
 */
using System;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
	public static class Easing
	{
		public static float Ease(float linearStep, float acceleration, EasingFunction type)
		{
			float ret = acceleration > 0 ? EaseIn(linearStep, type) : acceleration < 0 ? EaseOut(linearStep, type) : (float)linearStep;
			// The magnitude of acceleration is the blend weight passed to PixUtil.Lerp; at zero,
			// ret already equals linearStep.
			return PixUtil.Lerp(linearStep, ret, Math.Abs(acceleration));
		}
	
		public static float Ease(float linearStep, EasingFunction type, EasingType easeInOut)
		{
			switch(easeInOut)
			{
				case EasingType.EaseInOut:
					return EaseInOut(linearStep, type);
				case EasingType.EaseIn:
					return EaseIn(linearStep, type);
				case EasingType.EaseOut:
					return EaseOut(linearStep, type);
				default:
					return (float)linearStep;
			}
		}
		
		public static float EaseIn(float linearStep, EasingFunction type)
		{
			switch(type)
			{
				case EasingFunction.Step:
					return (float)(linearStep < 0.5 ? 0 : 1);
				case EasingFunction.Linear:
					return (float)linearStep;
				case EasingFunction.Sine:
					return Sine.EaseIn(linearStep);
				case EasingFunction.Quadratic:
					return Power.EaseIn(linearStep, 2);
				case EasingFunction.Cubic:
					return Power.EaseIn(linearStep, 3);
				case EasingFunction.Quartic:
					return Power.EaseIn(linearStep, 4);
				case EasingFunction.Quintic:
					return Power.EaseIn(linearStep, 5);
				default: throw new NotImplementedException();
			}
		}
		
		public static float EaseOut(float linearStep, EasingFunction type)
		{
			switch(type)
			{
				case EasingFunction.Step:
					return (float)(linearStep < 0.5 ? 0 : 1);
				case EasingFunction.Linear:
					return (float)linearStep;
				case EasingFunction.Sine:
					return Sine.EaseOut(linearStep);
				case EasingFunction.Quadratic:
					return Power.EaseOut(linearStep, 2);
				case EasingFunction.Cubic:
					return Power.EaseOut(linearStep, 3);
				case EasingFunction.Quartic:
					return Power.EaseOut(linearStep, 4);
				case EasingFunction.Quintic:
					return Power.EaseOut(linearStep, 5);
				default: throw new NotImplementedException();
			}
		}
		
		public static float EaseInOut(float linearStep, EasingFunction easeInType, EasingFunction easeOutType)
		{
			// Uses the first function's in-out curve before 0.5 and the second's after. Sine,
			// Linear and the Power curves all give 0.5 at that point, so those combinations join
			// without a jump; Step gives 1 there.
			return linearStep < 0.5 ? EaseInOut(linearStep, easeInType) : EaseInOut(linearStep, easeOutType);
		}
		
		public static float EaseInOut(float linearStep, EasingFunction type)
		{
			switch(type)
			{
				case EasingFunction.Step:
					return (float)(linearStep < 0.5 ? 0 : 1);
				case EasingFunction.Linear:
					return (float)linearStep;
				case EasingFunction.Sine:
					return Sine.EaseInOut(linearStep);
				case EasingFunction.Quadratic:
					return Power.EaseInOut(linearStep, 2);
				case EasingFunction.Cubic:
					return Power.EaseInOut(linearStep, 3);
				case EasingFunction.Quartic:
					return Power.EaseInOut(linearStep, 4);
				case EasingFunction.Quintic:
					return Power.EaseInOut(linearStep, 5);
				default: throw new NotImplementedException();
			}
		}
		
		public static float RampUpDown(float linearStep)
		{
			// Triangle rising from 0 to 1 at 0.5 and back to 0 at 1, e.g. 0.25 and 0.75 both give
			// 0.5.
			return (linearStep < 0.5f ? linearStep : (1f - linearStep)) * 2f;
		}
		
		private static class Sine
		{
			public static float EaseIn(double s)
			{
				// Quarter sine shifted up by one: s=0 gives sin(-π/2)+1 = 0, and s=1 gives
				// sin(0)+1 = 1.
				return (float)Math.Sin(s * MathHelper.PiOver2 - MathHelper.PiOver2) + 1;
			}
			
			public static float EaseOut(double s)
			{
				return (float)Math.Sin(s * MathHelper.PiOver2);
			}
			
			public static float EaseInOut(double s)
			{
				// Half sine scaled into 0..1: 0 at s=0, 0.5 at s=0.5 and 1 at s=1.
				return (float)(Math.Sin(s * MathHelper.Pi - MathHelper.PiOver2) + 1) / 2;
			}
		}
		
		private static class Power
		{
			public static float EaseIn(double s, int power)
			{
				return (float)Math.Pow(s, power);
			}
		
			public static float EaseOut(double s, int power)
			{
				// Works out to 1 - (1-s)^power for both odd and even powers. Power 2 at s=0.5
				// gives -(0.25 - 1) = 0.75, and power 3 gives (-0.125 + 1) = 0.875.
				int sign = power % 2 == 0 ? -1 : 1;
				return (float)(sign * (Math.Pow(s - 1, power) + sign));
			}

			public static float EaseInOut(double s, int power)
			{
				// Doubling maps the first half onto 0..1 for the ease-in branch, which is then
				// halved. The second half mirrors it, e.g. power 2 at s=0.75 becomes 1.5 and gives
				// -0.5 * (0.25 - 2) = 0.875.
				s *= 2;
				if(s < 1)
					return EaseIn(s, power) / 2;
					
				int sign = power % 2 == 0 ? -1 : 1;
				return (float)(sign / 2.0 * (Math.Pow(s - 2, power) + sign * 2));
			}
		}
	}
}
