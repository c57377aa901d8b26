/*
 * Slides a panel in from 1000 units below its local position and back out again, using position
 * tweens. The home position is captured on the first Show or Hide call. Hide schedules
 * deactivation in unscaled time and Update carries it out; Show cancels any pending deactivation.
 */
using UnityEngine;

namespace Assets.Scripts.Common.Tweens
{
	public class TweenPanel : Script
	{
		#region Constants

		private const float Duration = 0.25f;

		private const float Distance = 1000;

		#endregion

		#region Fields

		private Vector3 _home;

		private bool _initialized;

		/// <summary>
		/// A value of -1 means no deactivation is pending, and Update then does nothing.
		/// </summary>
		private float _hideTime = -1;

		#endregion

		#region Public Methods and Operators

		public void Show()
		{
			Initialize();
			_hideTime = -1;
			gameObject.SetActive(true);
			transform.localPosition = _home + Offset();
			TweenPosition.Begin(gameObject, Duration, _home);
		}

		public void Hide(float delay = -1)
		{
			Initialize();

			// A zero delay hides the panel at once, with no slide. A negative delay waits out the
			// 0.25 s slide, so Hide() deactivates 0.25 s after the call.
			if (delay == 0)
			{
				_hideTime = -1;
				transform.localPosition = _home;
				gameObject.SetActive(false);
				return;
			}

			TweenPosition.Begin(gameObject, Duration, _home + Offset());
			_hideTime = Time.unscaledTime + (delay < 0 ? Duration : delay);
		}

		public void Update()
		{
			if (_hideTime >= 0 && Time.unscaledTime >= _hideTime)
			{
				_hideTime = -1;
				gameObject.SetActive(false);
			}
		}

		#endregion

		#region Methods

		private void Initialize()
		{
			if (_initialized)
			{
				return;
			}

			_home = transform.localPosition;
			_initialized = true;
		}

		private Vector3 Offset()
		{
			return new Vector3(0, -Distance);
		}

		#endregion
	}
}
