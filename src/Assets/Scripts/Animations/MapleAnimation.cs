/*
 * Plays a frame animation on one UITexture, with the frames and delays for Path and an action
 * taken from MapleAnimationLoader. Play resets the shared state and shows frame 0, Update advances
 * frames as scaled time accumulates, and Show swaps the texture and raises FrameShown so other
 * parts can mirror each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Animations
{
	public class MapleAnimation : Script
	{
		#region Fields

		public string Path;

		public UITexture Texture;

		public float SpeedUp = 1;

		public Action<string, int> FrameShown;

		private string _action;

		private bool _loop;

		private int _frame;

		private float _time;

		private Action _onEnd;

		#endregion

		#region Public Methods and Operators

		public List<MapleTexture> GetFrames(string action)
		{
			List<MapleTexture> frames;

			if (!MapleAnimationLoader.Load(Path).TryGetValue(action, out frames))
			{
				throw new Exception(string.Format("Frames not found: {0}{1}", Path, action));
			}

			return frames;
		}

		public float GetFrameDelay(string action, int frame)
		{
			// Sums the delays of the frames before the index and divides by SpeedUp: delays 0.1,
			// 0.1, 0.2 with SpeedUp 2 give 0.1 for frame 2; int.MaxValue covers every frame.
			return GetFrames(action).Take(frame).Sum(i => i.Delay) / SpeedUp;
		}

		public float GetAnimationDelay(string action)
		{
			return GetFrameDelay(action, int.MaxValue);
		}

		public virtual void ShowFrame(string action, int index)
		{
			Texture.mainTexture = Resources.Load<Texture2D>(string.Format("{0}{1}.{2}", Path, action, index));
		}

		public void Play(string action, bool loop, Action onEnd = null)
		{
			_action = action;
			_loop = loop;
			_onEnd = onEnd;
			_frame = 0;
			_time = 0;
			Show();
		}

		public void Stop()
		{
			_action = null;
		}

		public void Update()
		{
			if (_action == null)
			{
				return;
			}

			var frames = GetFrames(_action);

			_time += Time.deltaTime * SpeedUp;

			// Leftover time carries into the next frame, so delays of 0.1 and a 0.25 step advance
			// two frames and keep 0.05.
			while (_time >= frames[_frame].Delay)
			{
				_time -= frames[_frame].Delay;

				if (++_frame == frames.Count)
				{
					if (!_loop)
					{
						// Playback stays on the last frame, and the action is cleared before onEnd
						// runs, so the callback can start a new Play.
						_frame--;
						_action = null;

						if (_onEnd != null)
						{
							_onEnd();
						}

						return;
					}

					_frame = 0;
				}

				Show();
			}
		}

		#endregion

		#region Methods

		private void Show()
		{
			Texture.mainTexture = GetFrames(_action)[_frame].Texture;

			if (FrameShown != null)
			{
				FrameShown(_action, _frame);
			}
		}

		#endregion
	}
}
