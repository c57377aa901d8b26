/*
 * Fades a panel in and out. Open cancels any pending Close task under this Id, so a late
 * deactivation cannot hide the panel after it fades in.
 */
using UnityEngine;

namespace Assets.Scripts.Common
{
	public class Blackout : Script
	{
		#region Fields

		public GameObject Panel;

		public float Delay = 0.4f;

		#endregion

		#region Public Methods and Operators

		public void Open()
		{
			TaskScheduler.Kill(Id);
			Panel.SetActive(true);
			TweenAlpha.Begin(Panel, Delay, 1);
		}

		public void Close()
		{
			var tween = TweenAlpha.Begin(Panel, Delay, 0);
			TaskScheduler.CreateTask(() => { tween.enabled = false; Panel.SetActive(false); }, Id, Delay);
		}

		#endregion
	}
}
