using Assets.Scripts.Database;

namespace Assets.Scripts.Animations
{
	/// <summary>
	/// A part shown only in part, as the fill settings of the action say (the front glove)
	/// </summary>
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
