/*
 * Wrappers over UnityEngine.Random where integer ranges exclude max, so Chance(30) is true for
 * rolls 0 to 29, Chance(0) is never true and Chance(100) always is.
 */
using UnityEngine;

namespace Assets.Scripts.Common
{
	public static class CRandom
	{
		#region Public Methods and Operators

		public static int GetRandom(int min, int max)
		{
			return Random.Range(min, max);
		}

		public static int GetRandom(int max)
		{
			return Random.Range(0, max);
		}

		public static bool Chance(int percent)
		{
			return GetRandom(100) < percent;
		}

		public static bool Chance(float fraction)
		{
			return Random.value < fraction;
		}

		#endregion
	}
}
