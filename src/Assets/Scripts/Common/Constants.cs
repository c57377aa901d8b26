/*
 * Shared layout positions for the hero and enemies, a unit scale, an ad timeout and two UI
 * colours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Common
{
	public static class Constants
	{
		public static readonly Vector2 HeroPosition = new Vector2(-350, 0);

		public static readonly Vector2 HeroPositionRanged = new Vector2(-550, 0);

		public static readonly Vector2 EnemyPosition = new Vector2(300, 0);

		/// <summary>
		/// Three positions: two at x 250, 80 apart vertically, and one further out at x 450.
		/// </summary>
		public static readonly List<Vector2> EnemyPositions2x1 = new List<Vector2> { new Vector2(250, -40), new Vector2(250, 40), new Vector2(450, 0) };

		/// <summary>
		/// Five positions: a column of three at x 230 and two more at x 430.
		/// </summary>
		public static readonly List<Vector2> EnemyPositions3x2 = new List<Vector2> { new Vector2(230, -60), new Vector2(230, 0), new Vector2(230, 60), new Vector2(430, -30), new Vector2(430, 30) };

		public const float UnitScale = 2;

		public static readonly TimeSpan AdsTimeout = TimeSpan.FromMinutes(10);

		public static class Colors
		{
			public static readonly Color Blue = ColorHelper.GetColor(0, 160, 255);

			public static readonly Color Orange = ColorHelper.GetColor(255, 180, 0);
		}
	}
}
