/*
 * Turns an EaseType into a function that gives the value between start and end at progress t.
 * GetEasingFunction asks GetCurve for a unit curve once and wraps it so that the curve's output is
 * scaled onto the span end − start. The three bounce curves are all built from BounceOut. No state
 * is kept between calls, so a returned function can be stored and reused.
 */
using UnityEngine;

namespace AlvevanLA.Easing
{
	/// <summary>
	/// Easing curves, in the order the FSMs store them by index (linear is 21).
	/// </summary>
	public enum EaseType
	{
		/// <summary>
		/// Members number from 0 in declaration order, so inserting or moving one shifts every
		/// index after it, including linear's.
		/// </summary>
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInQuint,
		easeOutQuint,
		easeInOutQuint,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		linear,
		spring,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic
	}

	/// <summary>
	/// The easing functions: each gives the value between start and end at progress t (0 to 1).
	/// </summary>
	public static class Easing
	{
		public delegate float EasingFunction(float start, float end, float t);

		private delegate float Curve(float t);

		private const float Back = 1.70158f;
		private const float BackInOut = Back * 1.525f;

		public static EasingFunction GetEasingFunction(EaseType easeType)
		{
			var curve = GetCurve(easeType);
			// The curve is captured once, so later calls skip the switch, and t is not clamped
			// here. Example: easeInQuad with start 10, end 20 and t 0.5 gives 10 + 10 × 0.25 =
			// 12.5.
			return (start, end, t) => start + (end - start) * curve(t);
		}

		/// <summary>
		/// The curve from 0 at t = 0 to 1 at t = 1.
		/// </summary>
		private static Curve GetCurve(EaseType easeType)
		{
			switch (easeType)
			{
				case EaseType.easeInQuad: return t => t * t;
				case EaseType.easeOutQuad: return t => 1 - (1 - t) * (1 - t);
				// Each in-out curve joins its two halves at t = 0.5, where both branches give 0.5.
				// At t = 0.75 this one gives 1 − 0.5²/2 = 0.875.
				case EaseType.easeInOutQuad: return t => t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(2 - 2 * t, 2) / 2;
				case EaseType.easeInCubic: return t => t * t * t;
				case EaseType.easeOutCubic: return t => 1 - Mathf.Pow(1 - t, 3);
				case EaseType.easeInOutCubic: return t => t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(2 - 2 * t, 3) / 2;
				case EaseType.easeInQuart: return t => Mathf.Pow(t, 4);
				case EaseType.easeOutQuart: return t => 1 - Mathf.Pow(1 - t, 4);
				case EaseType.easeInOutQuart: return t => t < 0.5f ? 8 * Mathf.Pow(t, 4) : 1 - Mathf.Pow(2 - 2 * t, 4) / 2;
				case EaseType.easeInQuint: return t => Mathf.Pow(t, 5);
				case EaseType.easeOutQuint: return t => 1 - Mathf.Pow(1 - t, 5);
				case EaseType.easeInOutQuint: return t => t < 0.5f ? 16 * Mathf.Pow(t, 5) : 1 - Mathf.Pow(2 - 2 * t, 5) / 2;
				case EaseType.easeInSine: return t => 1 - Mathf.Cos(t * Mathf.PI / 2);
				case EaseType.easeOutSine: return t => Mathf.Sin(t * Mathf.PI / 2);
				case EaseType.easeInOutSine: return t => (1 - Mathf.Cos(t * Mathf.PI)) / 2;
				// Without the guard, t = 0 would give 2^−10 ≈ 0.001 rather than 0. easeOutExpo
				// below guards t = 1 the same way.
				case EaseType.easeInExpo: return t => t <= 0 ? 0 : Mathf.Pow(2, 10 * t - 10);
				case EaseType.easeOutExpo: return t => t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
				case EaseType.easeInOutExpo:
					return t => t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : (2 - Mathf.Pow(2, 10 - 20 * t)) / 2;
				case EaseType.easeInCirc: return t => 1 - Mathf.Sqrt(1 - t * t);
				case EaseType.easeOutCirc: return t => Mathf.Sqrt(1 - (t - 1) * (t - 1));
				case EaseType.easeInOutCirc:
					return t => t < 0.5f ? (1 - Mathf.Sqrt(1 - 4 * t * t)) / 2 : (Mathf.Sqrt(1 - Mathf.Pow(2 - 2 * t, 2)) + 1) / 2;
				case EaseType.spring:
					// Overshoots the end and settles back on it.
					return t =>
					{
						// Only spring clamps t. At t = 1 both (1 − t) factors vanish, so it gives
						// exactly 1.
						t = Mathf.Clamp01(t);
						return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1 - t, 2.2f) + t) * (1 + 1.2f * (1 - t));
					};
				case EaseType.easeInBounce: return t => 1 - BounceOut(1 - t);
				case EaseType.easeOutBounce: return BounceOut;
				case EaseType.easeInOutBounce: return t => t < 0.5f ? (1 - BounceOut(1 - 2 * t)) / 2 : (1 + BounceOut(2 * t - 1)) / 2;
				// Goes below 0 before rising: at t = 0.5 it gives 2.70158 × 0.125 − 1.70158 × 0.25
				// ≈ −0.088.
				case EaseType.easeInBack: return t => (Back + 1) * t * t * t - Back * t * t;
				case EaseType.easeOutBack: return t => 1 + (Back + 1) * Mathf.Pow(t - 1, 3) + Back * Mathf.Pow(t - 1, 2);
				case EaseType.easeInOutBack:
					return t => t < 0.5f
						? Mathf.Pow(2 * t, 2) * ((BackInOut + 1) * 2 * t - BackInOut) / 2
						: (Mathf.Pow(2 * t - 2, 2) * ((BackInOut + 1) * (2 * t - 2) + BackInOut) + 2) / 2;
				case EaseType.easeInElastic:
					return t => t <= 0 ? 0 : t >= 1 ? 1 : -Mathf.Pow(2, 10 * t - 10) * Mathf.Sin((10 * t - 10.75f) * (2 * Mathf.PI / 3));
				case EaseType.easeOutElastic:
					return t => t <= 0 ? 0 : t >= 1 ? 1 : Mathf.Pow(2, -10 * t) * Mathf.Sin((10 * t - 0.75f) * (2 * Mathf.PI / 3)) + 1;
				case EaseType.easeInOutElastic:
					return t => t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f
						? -(Mathf.Pow(2, 20 * t - 10) * Mathf.Sin((20 * t - 11.125f) * (2 * Mathf.PI / 4.5f))) / 2
						: Mathf.Pow(2, -20 * t + 10) * Mathf.Sin((20 * t - 11.125f) * (2 * Mathf.PI / 4.5f)) / 2 + 1;
				// linear, and any integer cast to EaseType that names no member, return t
				// unchanged.
				default: return t => t;
			}
		}

		/// <summary>
		/// Four parabolic arcs with n = d² (2.75² = 7.5625). The first rises from 0 to exactly 1 at
		/// t = 1/d. The later three each start and end at 1, dipping to 0.75, 0.9375 and 0.984375
		/// at their middles.
		/// </summary>
		private static float BounceOut(float t)
		{
			const float n = 7.5625f;
			const float d = 2.75f;
			if (t < 1 / d) return n * t * t;
			// The assignment inside the parentheses runs before the trailing * t reads t, so the
			// shifted value is squared. For t = 0.5 that is 7.5625 × (−0.0455)² + 0.75 ≈ 0.766.
			if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
			if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
			return n * (t -= 2.625f / d) * t + 0.984375f;
		}
	}
}
