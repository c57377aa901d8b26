/*
 * A selectable button that, once selected, tells the skill tree interface to select its Location.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Data;

namespace Assets.Scripts.Behaviour
{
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
