using UnityEngine;

namespace Assets.Scripts.Common.Tweens
{
	/// <summary>
	/// Bounces the object once along the axis when enabled, then disables itself
	/// </summary>
	public class PositionSpring : Script
	{
		#region Fields

		public Axis Axis = Axis.Y;

		public float Amplitude = 10;

		public float Duration = 0.3f;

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

			var offset = Amplitude * Mathf.Sin(Mathf.PI * _time / Duration);

			transform.localPosition = _home + new Vector3(Axis == Axis.X ? offset : 0, Axis == Axis.Y ? offset : 0, Axis == Axis.Z ? offset : 0);
		}

		#endregion
	}
}
