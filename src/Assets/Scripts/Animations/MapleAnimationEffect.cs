/*
 * Adds helpers to MapleAnimation that show an action's first frame without playing it, play an
 * action once and then destroy the game object, or loop an action.
 */
using UnityEngine;

namespace Assets.Scripts.Animations
{
	public class MapleAnimationEffect : MapleAnimation
	{
		#region Fields

		[HideInInspector]
		public string Action;

		#endregion

		#region Public Methods and Operators

		public void LoadTexturesByLink(string action)
		{
			Texture.mainTexture = GetFrames(action)[0].Texture;
		}

		public void AnimateAndDestroy(string action)
		{
			Play(action, false, () => Destroy(gameObject));
		}

		public void AnimateLoop(string action)
		{
			Play(action, true);
		}

		#endregion
	}
}
