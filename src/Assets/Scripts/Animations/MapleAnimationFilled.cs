/*
 * After the base frame load, hides the texture when Disabled is set and applies the fill amount
 * that FillSettingsForGloves returns for the action.
 */
using Assets.Scripts.Database;

namespace Assets.Scripts.Animations
{
	public class MapleAnimationFilled : MapleAnimation
	{
		#region Fields

		public bool Disabled;

		#endregion

		#region Public Methods and Operators

		public override void ShowFrame(string action, int index)
		{
			base.ShowFrame(action, index);

			Texture.enabled = !Disabled;
			Texture.fillAmount = FillSettingsForGloves.Get(action).Amount;
		}

		#endregion
	}
}
