using Assets.Scripts.Common;
using Assets.Scripts.Data;

namespace Assets.Scripts.Behaviour
{
	/// <summary>
	/// Selects a profession trial in the skill tree; confirming starts it
	/// </summary>
	public class TrialButton : SelectButton
	{
		#region Fields

		public Location Location;

		#endregion

		#region Methods

		protected override void Action()
		{
			Interface.UI.SkillTree.SelectTrial(Location);
		}

		#endregion
	}
}
