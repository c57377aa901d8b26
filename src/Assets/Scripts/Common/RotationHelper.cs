/*
 * Z rotation in degrees that turns the up direction toward the vector: (0, 1) gives 0, (1, 0)
 * gives -90 and (-1, 0) gives 90.
 */
using UnityEngine;

namespace Assets.Scripts.Common
{
	public static class RotationHelper
	{
		public static float Angle(Vector2 vector)
		{
			return -Mathf.Atan2(vector.x, vector.y) * Mathf.Rad2Deg;
		}
	}
}
