/*
 * Fills a stats panel's labels from the player profile and from hero parameters that Calculator
 * computes on each Refresh call. The labels stay unchanged between calls.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Enums;

namespace Assets.Scripts.Behaviour
{
	public class HeroStatus : Script
	{
		#region Fields

		public UILabel Level;
		public UILabel Profession;
		public UILabel HealthMax;
		public UILabel EnergyMax;
		public UILabel Damage;
		public UILabel Protection;
		public UILabel Accuracy;
		public UILabel Critical;
		public UILabel Evasion;
		public UILabel Shield;

		#endregion

		#region Public Methods and Operators

		public void Refresh()
		{
			// Only Level and Profession are checked for null, so a panel may leave them
			// unassigned. The other eight labels are used directly and must be set.
			if (Level != null)
			{
				Level.SetText(Profile.Instance.Level.Int);
			}

			if (Profession != null)
			{
				// The profession is wrapped into a localization key; for example, a profession X
				// becomes %Profession.X%.
				Profession.SetLocalizedText(string.Format("%Profession.{0}%", Profile.Instance.GetProfession()));
			}

			var hero = Calculator.GetHeroParams();
			HealthMax.SetText(hero.HealthMax.Int);
			EnergyMax.SetText(hero.EnergyMax.Int);
			Damage.SetText("{0}-{1}", hero.Attributes[AttributeId.DamageMin].Int, hero.Attributes[AttributeId.DamageMax].Int);
			Protection.SetText(hero.Attributes[AttributeId.Protection].Int);
			Accuracy.SetText(hero.Accuracy.Int + "%");
			// Critical and evasion are read as floats and cast to int, which truncates, so 12.9
			// shows as 12%. Accuracy and block use their Int form.
			Critical.SetText((int)hero.CriticalChance.Float + "%");
			Evasion.SetText((int)hero.Evasion.Float + "%");
			Shield.SetText(hero.BlockChance.Int + "%");
		}

		#endregion
	}
}
