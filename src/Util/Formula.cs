using System.Collections.Generic;
using UnityEngine;

namespace SubmitToEgodeath.Util
{
    internal class Formula
    {
		/// <summary>
		/// Value is being added by one usually, in inclusive stat formulas, such as projectile speed, they work fine differently.
		/// </summary>
		/// <param name="baseValue">Base Value</param>
		/// <param name="stack">Current Item Count</param>
		/// <param name="stackMultiplier">Stack multiplier</param>
		/// <param name="stackExponent">Stack exponent</param>
		public static float CalculateExponentialAdd(float baseValue, int stack, float stackMultiplier, float stackExponent)
        {
			// With multiplier 1 and exponent 1 this is just base + stack. For example, 15 + 3 =
			// 18.
			return baseValue + (Mathf.Pow(stack * stackMultiplier, stackExponent));
        }

		/// <summary>
		/// Value is being divided by a set amount of itself, as this is what suits stats like interval (we don't want 3 / 0!)
		/// </summary>
		/// <param name="baseValue">Base Value</param>
		/// <param name="stack">Current Item Count</param>
		/// <param name="stackMultiplier">Stack multiplier</param>
		/// <param name="stackExponent">Stack exponent</param>
		public static float CalculateExponentialDivide(float baseValue, int stack, float stackMultiplier, float stackExponent)
		{
			// Example: 3 / (3*1)^1 = 1 second.
			var exp = Mathf.Pow(stack * stackMultiplier, stackExponent);
			// A stack of 0 or below yields base / 1, never a division by zero.
			if (exp <= 0) exp = 1;
			return baseValue / exp;
		}

		const float E = 2.7182817f;
		/// <summary>
		/// K is negative, so each extra copy shrinks the result.
		/// </summary>
		const float K = -0.0070014866f;

		/// <summary>
		/// Value is becoming more exponential towards 0, for intervals.
		/// </summary>
		/// <param name="baseValue">Base Value</param>
		/// <param name="stack">Current Item Count</param>
		public static float CalculateExponentialInterval(float baseValue, int stack)
			=> baseValue * Mathf.Pow(E, K * (stack - 1));

		const float S = 75.45957f;

		/// <summary>
		/// S-exponential curve
		/// </summary>
		public static float CalculateHeadache(float baseValue, int stack)
		{
			// baseValue is only returned at stack 1 or below. Above that the result does not
			// depend on it.
			if (stack <= 1) return baseValue;

			// Logistic curve with midpoint S, where it gives 125. At stack 2 it gives about 156.
			return 250 / (1 + Mathf.Pow(E, -K * (stack - S)));
		}
	}
}
