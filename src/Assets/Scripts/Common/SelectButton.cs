/*
 * Button that stays selected. The first release selects it, releases any other selected
 * SelectButton and runs Action, and a release while it is selected raises OnConfirm. Selection
 * enlarges it to 1.1 scale instead of shrinking it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Common
{
	public class SelectButton : GameButton
	{
		#region Fields

		[HideInInspector]
		public bool Selected;

		public event Action OnConfirm;

		#endregion

		#region Public Methods and Operators

		public void Select()
		{
			foreach (var button in FindObjectsOfType<SelectButton>())
			{
				if (button != this && button.Selected)
				{
					button.Release();
				}
			}

			Selected = true;
			Tween(true);
			Action();
		}

		public void Release()
		{
			Selected = false;
			Tween(false);
		}

		#endregion

		#region Methods

		protected override void Press(bool down)
		{
			// Presses do nothing here; only releases act.
			if (down)
			{
				return;
			}

			if (!Selected)
			{
				Select();
			}
			else if (OnConfirm != null)
			{
				OnConfirm();
			}
		}

		protected override void Tween(bool down)
		{
			TweenScale.Begin(gameObject, down ? TweenTimeDown : TweenTimeUp, (down ? 1.1f : 1f) * Vector3.one);
		}

		#endregion
	}
}
