/*
 * Drives a unit's layered animation: the first entry of Parts owns the timing and callbacks, and
 * every later active part copies each frame it shows through FrameShown. Actions come from the
 * Params given to Initialize, and the public methods return or schedule timings taken from the
 * first part's frame delays. An optional SwingAnimation plays a separate one-shot effect that
 * hides itself when it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Animations
{
	public class UnitAnimation : Script
	{
		#region Fields

		public List<MapleAnimation> Parts;

		public MapleAnimation SwingAnimation;

		[HideInInspector]
		public AnimationParamsCommon Params;

		#endregion

		#region Public Methods and Operators

		public void Initialize(AnimationParamsCommon animationParams)
		{
			Params = animationParams;
			Parts[0].Stop();
		}

		public void PlayStand()
		{
			Play(Params.StandAction, true);
		}

		public void PlayMove()
		{
			Play(Params.MoveAction, true);
		}

		public float PlayAttack()
		{
			Play(Params.AttackAction, false, PlayStand);

			// Total attack length in seconds; the attack does not loop and switches back to the
			// stand action when it ends.
			return GetDelay(Params.AttackAction, int.MaxValue);
		}

		public List<float> PlayAttack(List<int> hitFrames)
		{
			PlayAttack();

			// Each hit frame maps to the summed delays of the frames before it, e.g. delays 0.1,
			// 0.2, 0.3 and hit frame 2 give 0.3 at SpeedUp 1.
			return hitFrames.Select(i => GetDelay(Params.AttackAction, i)).ToList();
		}

		public void PlayDeath(Action callback = null, float delay = 0)
		{
			Play(Params.DeathAction, false);

			if (callback != null)
			{
				// The callback runs after the longer of the death animation and the given delay,
				// keyed by this object's Id.
				TaskScheduler.CreateTask(callback, Id, Math.Max(GetDelay(Params.DeathAction, int.MaxValue), delay));
			}
		}

		public void PlayCharge()
		{
			Play(Params.AttackAction, false);
			// Play has already shown frame 0, so stopping here freezes the unit on the first
			// attack frame.
			Parts[0].Stop();
		}

		public void PlayCustomSwing(string action)
		{
			if (SwingAnimation == null)
			{
				return;
			}

			SwingAnimation.Path = Params.Swing.Path;
			SwingAnimation.SpeedUp = Params.Swing.SpeedUp;
			SwingAnimation.gameObject.SetActive(true);
			SwingAnimation.Play(action, false, () => SwingAnimation.gameObject.SetActive(false));
		}

		#endregion

		#region Methods

		private void Play(string action, bool loop, Action onEnd = null)
		{
			// A null or empty action returns early and leaves the current animation running.
			if (action.IsNull())
			{
				return;
			}

			Parts[0].FrameShown = ShowFrame;
			Parts[0].Play(action, loop, onEnd);
		}

		private void ShowFrame(string action, int frame)
		{
			foreach (var part in Parts.Skip(1).Where(i => i.gameObject.activeSelf))
			{
				part.ShowFrame(action, frame);
			}
		}

		private float GetDelay(string action, int frame)
		{
			return action.IsNull() ? 0 : Parts[0].GetFrameDelay(action, frame);
		}

		#endregion
	}
}
