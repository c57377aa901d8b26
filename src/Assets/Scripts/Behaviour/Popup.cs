/*
 * Shows an upper-cased text label and destroys its object once its position tween's delay plus
 * duration has passed. A static counter gives each popup a higher depth than the one before, so
 * newer popups draw on top.
 */
using System;
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
	public class Popup : Script
	{
		#region Static Fields

		private static int _depth = 10000;

		#endregion

		#region Fields

		public UILabel Text;

		public TweenPosition TweenPosition;

		#endregion

		#region Public Methods and Operators

		public void Initialize(string text)
		{
			// Null text becomes an empty label.
			Text.text = text == null ? string.Empty : text.ToUpper();
			Text.depth = _depth++;
		}

		public void Initialize(string text, Color color, Color gradient)
		{
			Initialize(text);
			Text.color = color;
			Text.gradientBottom = gradient;
		}

		public void Initialize(int damage)
		{
			Initialize(Convert.ToString(damage));
		}

		public void Start()
		{
			Destroy(gameObject, TweenPosition.duration + TweenPosition.delay);
		}

		#endregion
	}
}
