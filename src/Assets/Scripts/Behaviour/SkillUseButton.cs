/*
 * Button for one skill: Initialize sets the skill and its localized name, a press hands the button
 * to the battle hero's UseSkill, and Disable greys it out and sets the Delay flag.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
	public class SkillUseButton : GameButton
	{
		#region Fields

		[HideInInspector]
		public SkillParams SkillParams;

		[HideInInspector]
		public bool Delay;

		#endregion

		#region Public Methods and Operators

		public void Initialize(SkillParams skillParams)
		{
			SkillParams = skillParams;
			Text.SetLocalizedText(string.Format("%Skills.{0}.Name%", skillParams.Id));
		}

		public void Disable(float seconds)
		{
			Delay = true;
			Enabled = false;
			// Only Delay is cleared when the time passes; Enabled stays false until other code
			// sets it.
			TaskScheduler.CreateTask(() => Delay = false, Id, seconds);
		}

		#endregion

		#region Methods

		protected override void Action()
		{
			Interface.UI.Battle.Hero.UseSkill(this);
		}

		#endregion
	}
}
