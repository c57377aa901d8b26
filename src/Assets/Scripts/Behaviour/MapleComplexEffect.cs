/*
 * Plays a three-part spell effect: a cast animation at the start point, a ball that flies to the
 * target, and a hit animation at the target. Each part is set up through its Initialize method
 * before Animate, and a part whose Path IsNull is skipped. Animate chains the parts with scheduled
 * tasks on one running delay, runs the callback when the ball arrives, and destroys the whole
 * object after the longer of that chain and the full cast animation.
 */
using System;
using Assets.Scripts.Animations;
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
	public class MapleComplexEffect : Script
	{
		#region Fields

		public MapleAnimationEffect Cast;
		public MapleAnimationEffect Ball;
		public MapleAnimationEffect Hit;

		#endregion

		#region Public Methods and Operators

		public void InitializeCast(string path, string action, float size = 1, float speedUp = 1)
		{
			Initialize(Cast, path, action, size, speedUp);
		}

		public void InitializeBall(string path, string action, float size = 1, float speedUp = 1)
		{
			Initialize(Ball, path, action, size, speedUp);
		}

		public void InitializeHit(string path, string action, float size = 1, float speedUp = 1)
		{
			Initialize(Hit, path, action, size, speedUp);
		}

		public void Animate(Vector2 from, Vector2 to, float speed, Action callback = null, int castFrame = 0,
			bool worldSpace = false)
		{
			Cast.Texture.flip = Ball.Texture.flip = Hit.Texture.flip = UIBasicSprite.Flip.Horizontally;

			if (worldSpace)
			{
				Cast.transform.position = from;
				Ball.transform.position = from;
				Hit.transform.position = to;

				// In world space, the speed is scaled down by 500; for example, 1000 becomes 2
				// world units per second.
				speed /= 500;
			}
			else
			{
				Cast.transform.localPosition = from;
				Ball.transform.localPosition = from;
				Ball.transform.rotation = Quaternion.Euler(0, 0, RotationHelper.Angle(to - from) + 90);
				Hit.transform.localPosition = to;
			}

			Ball.transform.rotation = Quaternion.Euler(0, 0, RotationHelper.Angle(to - from) + 90);

			var delay = 0f;

			var animationTime = 0f;

			if (!Cast.Path.IsNull())
			{
				// The ball waits for frame castFrame of the cast. The delay is that frame's time,
				// while animationTime keeps the full cast length for the final destroy.
				delay = Cast.GetFrameDelay(Cast.Action, castFrame);

				animationTime = Cast.GetAnimationDelay(Cast.Action);
				Cast.AnimateAndDestroy(Cast.Action);
			}

			if (!Ball.Path.IsNull())
			{
				// Flight time is distance over speed; for example, 300 units at speed 600 takes
				// 0.5 s. The ball object is destroyed when the tween should end.
				var duration = (to - from).magnitude / speed;

				TaskScheduler.CreateTask(
					() =>
					{
						TweenPosition.Begin(Ball.gameObject, duration, to, worldSpace);

						Ball.AnimateLoop(Ball.Action);
						Destroy(Ball.gameObject, duration);
					}, Id, delay);
				delay += duration;
			}

			// The callback is scheduled at the ball's arrival, or at the cast frame when there is
			// no ball, and the hit starts at that same moment.
			TaskScheduler.CreateTask(callback, Id, delay);

			if (!Hit.Path.IsNull())
			{
				TaskScheduler.CreateTask(() => Hit.AnimateAndDestroy(Hit.Action), Id, delay);
				delay += Hit.GetAnimationDelay(Hit.Action);
			}

			// The lifetime is the larger of the whole chain and the cast animation, so a cast that
			// outlasts the ball and hit still plays to its end.
			Destroy(gameObject, Math.Max(delay, animationTime));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Loads the textures for the given action and scales the part uniformly by size.
		/// </summary>
		private void Initialize(MapleAnimationEffect effect, string path, string action, float size, float speedUp)
		{
			effect.Path = path;
			effect.Action = action;
			effect.SpeedUp = speedUp;

			effect.LoadTexturesByLink(action);
			effect.transform.localScale = size * Vector2.one;
		}

		#endregion
	}
}
