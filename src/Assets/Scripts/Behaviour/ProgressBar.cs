/*
 * Moves a texture's fill toward a target fraction. Initialize sets the target to value/max and
 * either jumps there or computes a speed per second. Update then steps the fill each frame without
 * overshooting the target, in whichever direction the speed points.
 */
using System;
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
	public class ProgressBar : Script
	{
		#region Fields

		public UITexture Progress;

		private float _speed;

		private float _target;

		#endregion

		#region Public Methods and Operators

		public void Update()
		{
			if (_speed > 0 && Progress.fillAmount < _target)
			{
				Progress.fillAmount = Math.Min(Progress.fillAmount + _speed * Time.deltaTime, _target);
			}

			if (_speed < 0 && Progress.fillAmount > _target)
			{
				Progress.fillAmount = Math.Max(Progress.fillAmount + _speed * Time.deltaTime, _target);
			}
		}

		public void Initialize(long value, long max, float time = 0)
		{
			if (time > 0)
			{
				_target = value / (float)max;
				// The speed covers the gap in the given time; for example, going from 0.2 to 0.8
				// over 2 s gives 0.3 per second, and a falling target gives a negative speed.
				_speed = (_target - Progress.fillAmount) / time;
			}
			else
			{
				// Without a time, the fill jumps straight to the target and the old speed no
				// longer moves it, since the fill already equals the target.
				Progress.fillAmount = _target = value / (float)max;
			}
		}

		public void Reset()
		{
			Progress.fillAmount = _target = _speed = 0;
		}

		public void SetActive(bool value)
		{
			gameObject.SetActive(value);
		}

		#endregion
	}
}
