/*
 * Map button for one location. When enabled, including in edit mode, it checks that the location's
 * enemies are filled in and throws otherwise. When pressed, it asks the map to select the
 * location.
 */
using System;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using static Assets.Scripts.Interface.UI;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
	[ExecuteInEditMode]
	public class LocationButton : SelectButton
	{
		#region Fields

		public Location Location;

		#endregion

		#region Public Methods and Operators

		public void OnEnable()
		{
			if (Location.MainEnemies.Any(i => i.Enemy == null))
			{
				throw new Exception("Missed monsters for: " + Location.Id);
			}

			// A boss is needed unless some gang sits at index EnemyCount or at -1. With no boss
			// and no such gang, validation fails.
			if (Location.Boss.Enemy == null && Location.EnemyGangs.All(i => i.Index != Location.EnemyCount && i.Index != -1))
			{
				throw new Exception("Missed boss for: " + Location.Id);
			}
		}

		#endregion

		#region Methods

		protected override void Action()
		{
			Map.SelectLocation(Location);
		}

		#endregion
	}
}
