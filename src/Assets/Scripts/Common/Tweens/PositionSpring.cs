/*
 * Bounces the object once along local Y each time it is enabled, timed in unscaled seconds, then
 * puts it back at the position it had on enable and switches itself off.
 */
using UnityEngine;

namespace Assets.Scripts.Common.Tweens
{
	public class PositionSpring : Script
	{
		#region Constants

		private const float Amplitude = 10;

		private const float Duration = 0.3f;

		#endregion

		#region Fields

		private Vector3 _home;

		private float _time;

		#endregion

		#region Public Methods and Operators

		public void OnEnable()
		{
			_home = transform.localPosition;
			_time = 0;
		}

		public void Update()
		{
			_time += Time.unscaledDeltaTime;

			if (_time >= Duration)
			{
				transform.localPosition = _home;
				enabled = false;
				return;
			}

			// This is half a sine wave, so at 0.15 s the offset peaks at 10 and it returns to 0 at
			// 0.3 s.
			var offset = Amplitude * Mathf.Sin(Mathf.PI * _time / Duration);

			transform.localPosition = _home + new Vector3(0, offset, 0);
		}

		#endregion
	}
}
