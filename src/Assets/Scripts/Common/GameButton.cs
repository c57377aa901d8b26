/*
 * Base button that reacts to pointer presses. While enabled it shrinks on press, springs back on
 * release and then runs Action, which by default sends Method to Listener, with Params when set.
 * Setting Enabled to false also dims the button's widgets to half alpha.
 */
using UnityEngine;

namespace Assets.Scripts.Common
{
	public class GameButton : Script
	{
		#region Fields

		public UILabel Text;

		public string Params;

		public MonoBehaviour Listener;

		public string Method;

		public float TweenTimeDown = 0.1f;

		public float TweenTimeUp = 0.1f;

		[SerializeField]
		private bool _enabled = true;

		#endregion

		#region Public Properties

		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;

				foreach (var widget in GetComponents<UIWidget>())
				{
					widget.alpha = value ? 1f : 0.5f;
				}
			}
		}

		#endregion

		#region Public Methods and Operators

		public void Enable(bool value = true)
		{
			Enabled = value;
		}

		public void OnPress(bool down)
		{
			if (Enabled)
			{
				Press(down);
			}
		}

		#endregion

		#region Methods

		protected virtual void Press(bool down)
		{
			Tween(down);

			if (!down)
			{
				Action();
			}
		}

		protected virtual void Action()
		{
			if (Listener == null || Method.IsNull())
			{
				return;
			}

			// Only a null Params sends the message without an argument; an empty string still goes
			// as an argument.
			if (Params == null)
			{
				Listener.SendMessage(Method);
			}
			else
			{
				Listener.SendMessage(Method, Params);
			}
		}

		protected virtual void Tween(bool down)
		{
			TweenScale.Begin(gameObject, down ? TweenTimeDown : TweenTimeUp, (down ? 0.9f : 1f) * Vector3.one);
		}

		#endregion
	}
}
