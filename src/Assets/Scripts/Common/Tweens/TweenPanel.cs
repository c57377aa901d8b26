using UnityEngine;

namespace Assets.Scripts.Common.Tweens
{
	/// <summary>
	/// A panel that slides in from its side when shown and out when hidden
	/// </summary>
	public class TweenPanel : Script
	{
		#region Fields

		public PanelTweenPosition Position = PanelTweenPosition.Bottom;

		public float Duration = 0.25f;

		public float Distance = 1000;

		private Vector3 _home;

		private bool _initialized;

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
			switch (Position)
			{
				case PanelTweenPosition.Left:
					return new Vector3(-Distance, 0);
				case PanelTweenPosition.Right:
					return new Vector3(Distance, 0);
				case PanelTweenPosition.Top:
					return new Vector3(0, Distance);
				default:
					return new Vector3(0, -Distance);
			}
		}

		#endregion
	}
}
