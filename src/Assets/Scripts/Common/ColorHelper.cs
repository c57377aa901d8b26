/*
 * Builds a Color from components in the 0–255 range, opaque unless alpha is given.
 */
using UnityEngine;

namespace Assets.Scripts.Common
{
	public static class ColorHelper
	{
		public static Color GetColor(int r, int g, int b, int a = 255)
		{
			return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
		}
	}
}
