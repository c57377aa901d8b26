/*
 * Displays the skill tree and lets the player spend skill points on skills allowed for the current
 * profession and hero. Start subscribes every SkillButton's confirm event to LearnSkill and every
 * first-trial button's confirm event to StartTrial. Select stores the chosen skill and computes
 * _available, and LearnSkill relies on both, so a skill must be selected before its button is
 * confirmed. A stored MemoSkill level of 0 means the skill has been learned once. The next level's
 * data is found at index stored level + 1, and index 0 is used for a skill that has not been
 * learned.
 */
using UnityEngine;
using Assets.Scripts.Common;
using Assets.Scripts.Database;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Enums;
using System;

namespace Assets.Scripts.Interface
{
	public class SkillTree : BaseInterface<SkillTree>
	{
		public UILabel Description;
		public List<TrialButton> FirstTrials;

		/// <summary>
		/// These fields are set by Select or SelectTrial and read later by LearnSkill or
		/// StartTrial.
		/// </summary>
		private SkillParams _skill;
		private bool _available;
		private SkillButton[] _skillButtons;
		private Location _trial;

		public void Start()
		{
			_skillButtons = Panel.GetComponentsInChildren<SkillButton>(true);
			foreach (var button in _skillButtons)
				button.OnConfirm += LearnSkill;
			foreach (var trial in FirstTrials)
				trial.OnConfirm += StartTrial;
		}

		/// <summary>
		/// Refresh runs when the screen opens, so profession or level changes made elsewhere show
		/// up.
		/// </summary>
		public override void OnOpen()
		{    
			Refresh();
		}

		public override void OnClose()
		{
			var selection = Panel.GetComponentsInChildren<SelectButton>().SingleOrDefault(i => i.Selected);
			if (selection != null) selection.Release();
			PentagramDummy.Instance.Cleanup();
		}

		public void LearnSkill()
		{
			if (!_available)
				return;
			
			// The cost is checked again against the current points, even though Select already set
			// _available. For example, a stored level 1 costs SkillPoints[2].
			var skill = Profile.Instance.Skills.SingleOrDefault(i => i.Id == _skill.Id);

			int skillLevel = skill == null ? 0 : skill.Level.Int + 1;

			if (_skill.SkillPoints[skillLevel] > Profile.Instance.SkillPoints.Int)
				return;

			Profile.Instance.SkillPoints -= _skill.SkillPoints[skillLevel];

			// A first purchase adds the skill at stored level 0. Later purchases raise the stored
			// level by one.
			if (skill == null)
				Profile.Instance.Skills.Add(new MemoSkill(_skill.Id, 0));
			else
				skill.Level++;

			// Select is called again after Refresh so the description, the cost and _available
			// reflect the new level.
			Refresh();
			Select(_skill.Id);

			SingleScript<AudioPlayer>.Instance.PlayEffect(SingleScript<AudioPlayer>.Instance.LearnSkill);
		}

		public void Select(string id)
		{
			_skill = Database.Skills.Get(id);

			var skill = Profile.Instance.Skills.SingleOrDefault(i => i.Id == _skill.Id);
			var name = Localization.Get("%Skills.{0}.Name%".Asign(_skill.Id));

			int maxSkillLevel = GetMaxSkillLevel(_skill);
			// A skill is at maximum when its stored level is at least max - 1. For example, with a
			// max of 3, stored level 2 is the top.
			bool maximum = skill != null && skill.Level >= maxSkillLevel - 1;

			// At maximum the current level's data is shown instead of the next level's, which
			// keeps the array index in range.
			int skillLevel = skill == null ? 0 : maximum ? skill.Level.Int : skill.Level.Int + 1;
			var effect = Localization.Get("%Skills.{0}.Effect%".Asign(_skill.Id));
			int skillPoints = _skill.SkillPoints[skillLevel];

			// Time values are divided by 1000 and rounded to one decimal, so 2500 becomes 2.5.
			// Every other attribute is passed through unchanged.
			var attributes = _skill.Attributes.Select(i => i.Id == SkillAttributeId.Time ? Math.Round(i.Values[skillLevel] / 1000f, 1) : i.Values[skillLevel]).ToList();
			if (!_skill.Passive)
				attributes.Add(_skill.Energy[skillLevel]);
			effect = effect.Asign(attributes.Select(i => (object)i).ToArray());

			var skillPointsText = Engine.GetLocalizedCurrencyName(skillPoints, "%Skills.SkillPoints{0}%");
			var confirm = skillPoints <= Profile.Instance.SkillPoints.Int ? "[green](%Skills.ConfirmToLearn%)[-]" : "[red](%Skills.NoSkillPoints%)[-]";

			var pattern = Localization.Get("%Skills.Description.Pattern%");
			Description.SetLocalizedText(pattern.Asign(name, skillLevel + 1, effect, skillPoints, skillPointsText, confirm, Profile.Instance.SkillPoints.Int));

			// Learning is allowed only when the player can afford the cost and the skill is below
			// its maximum level.
			_available = skillPoints <= Profile.Instance.SkillPoints.Int && !maximum;

			PentagramDummy.Instance.Cleanup();
			// Passive skills leave the pentagram preview empty, because Cleanup ran just before.
			if (!_skill.Passive) PentagramDummy.Instance.Initialize(_skill.Pentagram, Profile.Instance.GetProfession() == ProfessionId.Wizard);
		}

		public void SelectTrial(Location trial)
		{
			_trial = trial;
			PentagramDummy.Instance.Cleanup();
			Description.SetLocalizedText("%{0}.Name%\n%{0}.Description%".Asign(trial.Id));
		}

		public void StartTrial()
		{
			UI.Battle.Initialize(_trial, false, true);
			UI.Navigator.OpenLoading();
		}

		private void Refresh()
		{
			foreach (var button in _skillButtons)
			{
				var skill = Database.Skills.Get(button.Skill.Params.Id);
				// A skill is shown if any MaxProfessionLevel entry matches the profession or None,
				// and either it has no hero restriction or the current hero is listed.
				var active = skill.MaxProfessionLevel.Any(i => i.Profession == Profile.Instance.GetProfession() || i.Profession == ProfessionId.None)
					&& (!skill.HeroIds.Any() || skill.HeroIds.Contains(Profile.Instance.GetHeroId()));

				var memoSkill = Profile.Instance.Skills.SingleOrDefault(i => i.Id == button.Skill.Params.Id);
				// The label shows the number of times the skill has been learned. For example,
				// stored level 0 displays "1/max".
				int skillLevel = memoSkill == null ? 0 : memoSkill.Level.Int + 1;

				button.SetActive(active);

				if (active)
					button.Level.SetText("{0}/{1}", skillLevel, GetMaxSkillLevel(skill));
				else
					button.Level.text = null;
			}
			foreach (var trial in FirstTrials)
			{
				// First-trial buttons appear only while the player has no profession, and they
				// become clickable at player level 20.
				if (Profile.Instance.GetProfession() == ProfessionId.None)
				{
					trial.SetActive(true);
					trial.Enabled = Profile.Instance.Level >= 20;
				}
				else
					trial.SetActive(false);
			}
		}

		private static int GetMaxSkillLevel(SkillParams skill)
		{
			// This returns the highest LevelMax among the matching entries. Max throws on an empty
			// sequence, and Refresh calls this only for active buttons, which always have a match.
			return skill.MaxProfessionLevel.Where(i => i.Profession == Profile.Instance.GetProfession() || i.Profession == ProfessionId.None).Max(i => i.LevelMax);
		}
	}
}
