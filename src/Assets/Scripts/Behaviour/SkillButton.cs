/*
 * Skill tree button that selects its skill by id when pressed. The Level label is not used here.
 */
using Assets.Scripts.Common;
using static Assets.Scripts.Interface.UI;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
	[ExecuteInEditMode]
	public class SkillButton : SelectButton
	{
		#region Fields

		public SkillParamsContainer Skill;

		public UILabel Level;

		#endregion

		#region Methods

		protected override void Action()
		{
			SkillTree.Select(Skill.Params.Id);
		}

		#endregion
	}
}
