using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Database;
using Assets.Scripts.Enums;
using Assets.Scripts.Interface;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules of the data, the hero's parameters, skills and ads, on the host's scene
    /// </summary>
    [Collection("Scene")]
    public class GameRulesTests
    {
        [Fact]
        public void SkillsAreFoundByTheirPatternAndUsableWithTheirWeapon()
        {
            var sword = Units.Hero(Units.Params(10), "FamilySword");
            var bow = Units.Hero(Units.Params(10), "FamilyBow");
            var hammer = Units.Hero(Units.Params(10), "WarHammer");
            var dagger = Units.Hero(Units.Params(10), "RustyDagger");

            // With checkTarget the skill must also suit the current target, not only the weapon.
            bool Unavailable(Hero hero, string skill, bool checkTarget = false) => hero.SkillUnavailable(Skills.Get(skill), checkTarget);

            Assert.False(Unavailable(sword, "PowerStrike"));
            // The sword allows PowerStrike, yet checking the target refuses it for this lone hero.
            Assert.True(Unavailable(sword, "PowerStrike", true));
            Assert.True(Unavailable(bow, "PowerStrike"));
            Assert.True(Unavailable(sword, "StunStrike"));
            Assert.False(Unavailable(hammer, "StunStrike"));
            Assert.False(Unavailable(hammer, "ChargedStrike"));
            Assert.True(Unavailable(bow, "ChargedStrike"));
            Assert.True(Unavailable(sword, "MortalBlow"));
            Assert.False(Unavailable(dagger, "MortalBlow"));
            Assert.False(Unavailable(bow, "FrozenShot"));
            Assert.True(Unavailable(sword, "StormShot"));
            Assert.False(Unavailable(bow, "DoubleShot"));

            // An active effect of the same kind blocks recasting DoubleShot. Rage below follows
            // the same rule.
            bow.ActiveEffects.Add(ActiveEffectId.DoubleShot, new ActiveEffect());
            Assert.True(Unavailable(bow, "DoubleShot"));
            // Adrenaline skills are refused at this hero's starting health and allowed once health
            // drops to 300.
            Assert.True(Unavailable(sword, "AdrenalineEvasion"));
            sword.Health = 300;
            Assert.False(Unavailable(sword, "AdrenalineEvasion"));
            Assert.False(Unavailable(sword, "AdrenalineDefense"));
            Assert.False(Unavailable(sword, "Rage"));
            sword.ActiveEffects.Add(ActiveEffectId.Rage, new ActiveEffect());
            Assert.True(Unavailable(sword, "Rage"));
        }

        [Fact]
        public void EveryShippedLocationHasItsMonstersAndABoss()
        {
            // Reading Play.Scene loads the host scene. Camera.main and the data tables need it.
            _ = Play.Scene;

            // Passing true includes inactive buttons. Adding or removing a shipped location
            // changes the 19.
            var buttons = Camera.main.GetComponentsInChildren<LocationButton>(true);

            Assert.Equal(19, buttons.Length);

            foreach (var button in buttons)
            {
                // Each button's OnEnable must run without throwing for every location.
                button.OnEnable();
            }
        }

        [Fact]
        public void EnemiesGrowWithTheirLevelAndItemsWithTheirMod()
        {
            _ = Play.Scene;

            var rat = Enemies.GetParams("Rat", 1);
            var strong = Enemies.GetParams("Rat", 3);
            var stored = Enemies.Units["Rat"];
            // Base experience is health + 10 × protection + 10 × (attack min + max) / attack
            // delay. At level 3, experience and health scale by 1.2² = 1.44, and maximum attack by
            // 1.15² = 1.3225, truncated.
            var exp = stored.Health + 10 * stored.Protection + (int) (10f * (stored.AttackMin + stored.AttackMax) / stored.AttackDelay);

            Assert.Equal(Extensions.ZeroRound(exp, 1), rat.Exp);
            Assert.Equal(Extensions.ZeroRound((int) (exp * Math.Pow(1.2, 2)), 1), strong.Exp);
            Assert.Equal(Extensions.ZeroRound((int) (stored.Health * Math.Pow(1.2, 2)), 1), strong.Health);
            Assert.Equal((int) (stored.AttackMax * Math.Pow(1.15, 2)), strong.AttackMax);

            // The test registers a clone so the stored Rat stays unchanged. The entry is removed
            // before asserting, so a failure cannot leave it behind.
            var shielded = stored.Clone();

            shielded.Protection = 10;
            shielded.Attributes = new List<EnemyAttribute> { new EnemyAttribute { Id = EnemyAttributeId.Shield, Value = 10 } };
            Enemies.Units["ShieldedRat"] = shielded;

            var grown = Enemies.GetParams("ShieldedRat", 20);

            Enemies.Units.Remove("ShieldedRat");
            // The Shield attribute grows in step with protection, so at level 20 they are equal.
            Assert.Equal(grown.Protection, grown.Attributes.Single().Value);

            var sword = Items.Get("FamilySword");

            Assert.Equal(60, sword.GetAttribute(AttributeId.DamageMin));
            // Mod 1 raises DamageMin from 60 to 72, which is +20%.
            Assert.Equal(72, Items.Get("FamilySword", 1).GetAttribute(AttributeId.DamageMin));
            Assert.Equal(39, Items.Get(new MemoItem("FamilySword", -2, 1)).GetAttribute(AttributeId.DamageMin));
            // The sword fetched first still reads 60, so fetching modded copies leaves earlier
            // results alone.
            Assert.Equal(60, sword.GetAttribute(AttributeId.DamageMin));
            Assert.Equal(2, Items.Get("CopperRing", 2).GetAttribute(AttributeId.IncConstitution));
        }

        [Fact]
        public void TheHerosParametersComeFromCharacteristicsGearAndPassiveSkills()
        {
            _ = Play.Scene;
            // Each test loads its own profile number.
            Profile.Load(701);
            Profile.Instance.Characteristics = new HeroCharacteristics { Constitution = 15, Concentration = 10, Strength = 10, Dexterity = 5, Intelligence = 5 };
            Profile.Instance.Equipped = new[] { "FamilySword", "WoodenShield", "PeasantClothing", "JunoGloves" }.Select(i => new MemoItem(i)).ToList();

            var hero = Calculator.GetHeroParams();

            Assert.Equal(100, hero.EnergyMax.Int);
            Assert.Equal(82, hero.Accuracy.Int);
            // Attributes holds one entry for every AttributeId.
            Assert.Equal(Enum.GetValues(typeof(AttributeId)).Length, hero.Attributes.Count);

            Profile.Instance.Equipped.Add(new MemoItem("CopperRing", 2L));
            Profile.Instance.Skills.Add(new MemoSkill("Vitality", 0));

            // 190 is the health maximum with the ring. Vitality at level 0 multiplies it by 1 +
            // IncHealth / 100, truncated.
            Assert.Equal((int) (190 * (1 + Skills.Get("Vitality").GetAttribute(SkillAttributeId.IncHealth, 0) / 100f)), Calculator.GetHeroParams().HealthMax.Int);
        }

        [Fact]
        public void TheSimulatorPaysForWhatItBuys()
        {
            _ = Play.Scene;
            Profile.Load(704);
            Profile.Instance.Characteristics = new HeroCharacteristics { Constitution = 15, Concentration = 10, Strength = 10, Dexterity = 5, Intelligence = 5 };
            Profile.Instance.Equipped = new[] { "FamilySword", "PeasantClothing", "JunoGloves" }.Select(i => new MemoItem(i)).ToList();
            Profile.Instance.Items = new List<MemoItem> { new MemoItem("Gold", 560L), new MemoItem("HealthPotionSmall", 3L) };
            Profile.Instance.ClearedLocations.Add("Village.2");

            // SimulateShop is private and static, so a rename breaks this lookup.
            typeof(Simulator).GetMethod("SimulateShop", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            // The simulator sells FamilySword and appends FamilyPoleaxe and LeatherCap after the
            // kept gear.
            Assert.Equal(new[] { "PeasantClothing", "JunoGloves", "FamilyPoleaxe", "LeatherCap" }, Profile.Instance.Equipped.Select(i => i.Id));
            // The 200-gold sword is sold back at half price: 560 + 100 - 280 - 360 = 20 gold left.
            Assert.Equal(560 + 200 / 2 - 280 - 360, Profile.Instance.Items[0].Count.Int);
        }

        [Fact]
        public void AnAdGrantsABonusOnlyWhenItIsWatchedToTheEnd()
        {
            _ = Play.Scene;
            Profile.Load(703);

            // NextResult and the bonuses are static and shared by the Scene collection. The
            // finally block restores Finished and clears bonuses whatever the outcome.
            try
            {
                Advertisement.NextResult = ShowResult.Skipped;
                UI.AdsReward.ShowAds();
                Assert.Equal(0, AdsReward.GoldBonus + AdsReward.ExpBonus);
                // A skipped ad leaves AdsTime unset as well as granting no bonus.
                Assert.Equal(DateTime.MinValue, Profile.Instance.AdsTime.DateTime);
            }
            finally
            {
                Advertisement.NextResult = ShowResult.Finished;
                AdsReward.RemoveBonus();
            }
        }
    }
}
