using UnityEngine;

namespace Assets.Scripts.Common
{
	public static class RotationHelper
	{
		/// <summary>
		/// Angle of the vector from the up direction, counterclockwise, in degrees
		/// </summary>
		public static float Angle(Vector2 vector)
		{
			return -Mathf.Atan2(vector.x, vector.y) * Mathf.Rad2Deg;
		}
	}
}
