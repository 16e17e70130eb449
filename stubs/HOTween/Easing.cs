// Stand-in for the HOTween library's easing: Robert Penner's equations over a normalised time (0..1).
using System;

namespace Holoville.HOTween.Core.Easing
{
	public static class EaseEquations
	{
		private const float Overshoot = 1.70158f;

		internal static float ease(EaseType type, float t)
		{
			switch (type)
			{
				case EaseType.EaseInQuad:
					return t * t;
				case EaseType.EaseOutQuad:
					return -t * (t - 2f);
				case EaseType.EaseInOutQuad:
					return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
				case EaseType.EaseInOutQuart:
					return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * MathF.Pow(1f - t, 4f);
				case EaseType.EaseOutSine:
					return MathF.Sin(t * MathF.PI * 0.5f);
				case EaseType.EaseInOutSine:
					return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
				case EaseType.EaseOutExpo:
					return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
				case EaseType.EaseInOutExpo:
					if (t <= 0f || t >= 1f)
					{
						return t <= 0f ? 0f : 1f;
					}
					return t < 0.5f ? 0.5f * MathF.Pow(2f, 20f * t - 10f) : 1f - 0.5f * MathF.Pow(2f, -20f * t + 10f);
				case EaseType.EaseInBack:
					return t * t * ((Overshoot + 1f) * t - Overshoot);
				case EaseType.EaseOutBack:
					t -= 1f;
					return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
				case EaseType.EaseOutBounce:
					return bounce(t);
			}
			// Any other ease type, such as the cubic, circular or elastic ones, comes out linear
			// in this stub, while HOTween gives each its own curve.
			return t;
		}

		private static float bounce(float t)
		{
			if (t < 1f / 2.75f)
			{
				return 7.5625f * t * t;
			}
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}
}
