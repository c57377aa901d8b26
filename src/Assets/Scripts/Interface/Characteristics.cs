/*
 * Shows the hero's five characteristics and unspent skill points, and spends one point per button
 * press. Each Add method takes one point from Profile.Instance.SkillPoints, raises one stored
 * characteristic, plays the shared increase sound and calls Refresh. Refresh also runs when the
 * window opens. It redraws the hero status, the labels and the enabled state of all five increase
 * buttons.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Data;

namespace Assets.Scripts.Interface
{
    public class Characteristics: BaseInterface<Characteristics>
    {
        public Behaviour.HeroStatus HeroStatus;
        public UILabel Consitution;
        public UILabel Stamina;
        public UILabel Strength;
        public UILabel Dexterity;
        public UILabel Intelligence;
        public UILabel SkillPoints;
        public GameButton IncConsitution;
        public GameButton IncStamina;
        public GameButton IncStrength;
        public GameButton IncDexterity;
        public GameButton IncIntelligence;
        
        public override void OnOpen()
        {
            Refresh();
        }

        public void AddConsitution()
        {
          // Nothing here checks the point balance. In the shown code the guard is Refresh, which
          // disables every increase button once SkillPoints.Int is zero or below.
          Profile.Instance.SkillPoints--;
          Profile.Instance.Characteristics.Constitution++;
          
          SingleScript<AudioPlayer>.Instance.PlayEffect(SingleScript<AudioPlayer>.Instance.IncCharacteristics);
          
          Refresh();
        }

        /// <summary>
        /// The Stamina label and button are wired to the Concentration characteristic; there is no
        /// separate stamina value.
        /// </summary>
        public void AddStamina()
        {
          Profile.Instance.SkillPoints--;
          Profile.Instance.Characteristics.Concentration++;
          
          SingleScript<AudioPlayer>.Instance.PlayEffect(SingleScript<AudioPlayer>.Instance.IncCharacteristics);

          Refresh();
        }

        public void AddStrength()
        {
          Profile.Instance.SkillPoints--;
          Profile.Instance.Characteristics.Strength++;
          
          SingleScript<AudioPlayer>.Instance.PlayEffect(SingleScript<AudioPlayer>.Instance.IncCharacteristics);

          Refresh();
        }

        public void AddDextery()
        {
          Profile.Instance.SkillPoints--;
          Profile.Instance.Characteristics.Dexterity++;
          
          SingleScript<AudioPlayer>.Instance.PlayEffect(SingleScript<AudioPlayer>.Instance.IncCharacteristics);

          Refresh();
        }

        public void AddIntelligence()
        {
          Profile.Instance.SkillPoints--;
          Profile.Instance.Characteristics.Intelligence++;
          
          SingleScript<AudioPlayer>.Instance.PlayEffect(SingleScript<AudioPlayer>.Instance.IncCharacteristics);

          Refresh();
        }

        private void Refresh()
        {
          HeroStatus.Refresh();

          // The labels show the values computed by Calculator.GetHeroCharacteristics, not the raw
          // Profile.Instance.Characteristics fields that the Add methods change, so a displayed
          // number may differ from the stored one.
          var heroCharacteristics = Calculator.GetHeroCharacteristics();
          
          Consitution.SetText((float) heroCharacteristics.Constitution.Int);
          Stamina.SetText((float) heroCharacteristics.Concentration.Int);
          Strength.SetText((float) heroCharacteristics.Strength.Int);
          Dexterity.SetText((float) heroCharacteristics.Dexterity.Int);
          Intelligence.SetText((float) heroCharacteristics.Intelligence.Int);
          SkillPoints.SetText((float) Profile.Instance.SkillPoints.Int);

          // All five buttons share one flag. With SkillPoints.Int at 1 they all stay enabled, and
          // once that point is spent they all turn off together.
          IncConsitution.Enabled = IncStamina.Enabled = IncStrength.Enabled = IncDexterity.Enabled = IncIntelligence.Enabled = Profile.Instance.SkillPoints.Int > 0;
        }
    }
}
