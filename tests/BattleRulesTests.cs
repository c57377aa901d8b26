/*
 * Checks the combat arithmetic by building heroes and enemies in the shared scene, letting one
 * side attack, and reading the health lost from its maximum. Hero-side tests vary damage,
 * protection and attributes. Enemy-side tests fix the enemy's attack at 30 and repeat attack
 * rounds until the hero is hurt. The experience, wave and pentagram tests all drive the single
 * UI.Battle, so each one reinitializes it, and clears its Ground, before relying on its state.
 * Random is seeded wherever the outcome depends on rolls.
 */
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
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules of the battle, played on the host's scene
    /// </summary>
    [Collection("Scene")]
    public class BattleRulesTests
    {
        /// <summary>
        /// Each row is one rule, and the expected damage is the health lost. With 50 damage and 20
        /// protection a plain hit deals 30. The critical row expects 60, twice that 30. With expert
        /// 50 it expects 80, twice what is left of 50 after half of the protection is pierced.
        /// </summary>
        [Theory]
        [InlineData(50, 20, 0, 0, 0, 0, false, 0, 30)] // damage less protection
        [InlineData(5, 20, 0, 0, 0, 0, false, 0, 1)] // at least 1
        [InlineData(50, 20, 50, 0, 0, 0, false, 0, 40)] // blunt pierces protection
        [InlineData(50, 20, 0, 100, 0, 0, false, 0, 60)] // critical: power 100%
        [InlineData(50, 20, 0, 100, 50, 0, false, 0, 80)] // critical expert pierces protection
        [InlineData(50, 20, 0, 0, 0, 25, true, 0, 55)] // holy against undead
        [InlineData(50, 20, 0, 0, 0, 0, false, 50, 55)] // rage
        public void AHitDealsTheDamageOfItsRules(int damage, int protection, int blunt, int critical, int expert, int holy, bool undead, int rage, int dealt)
        {
            // Blunt and Holy go in as weapon attributes, while the critical values are set on the
            // params afterwards.
            var heroParams = Units.Params(damage, (AttributeId.Blunt, blunt), (AttributeId.Holy, holy));

            heroParams.CriticalChance = critical;
            heroParams.CriticalExpert = expert;

            var hero = Units.Hero(heroParams, "FamilySword");
            var enemy = Units.Enemy(protection, undead ? UnitType.Undead : UnitType.Beasts);

            // Rage is added only for rows that ask for it, so the other rows run without any
            // active effect.
            if (rage > 0)
            {
                hero.ActiveEffects.Add(ActiveEffectId.Rage, new ActiveEffect { Id = ActiveEffectId.Rage, Attributes = { { SkillAttributeId.IncDamage, rage } } });
            }

            hero.Target = enemy;
            hero.Attack();

            // Damage is read as the enemy's missing health, which holds only because the enemy
            // starts at full health.
            Assert.Equal(dealt, enemy.HealthMax - enemy.Health);
        }

        [Fact]
        public void MissesEvasionsAndBlocksStopOrLessenAHit()
        {
            var heroParams = Units.Params(50);

            // With zero accuracy the hit misses and nothing is dealt.
            heroParams.Accuracy = 0;
            Assert.Equal(0, Strike(Units.Hero(heroParams, "FamilySword"), Units.Enemy(0)));

            // Fresh params, so the zero accuracy above does not carry over to the next heroes.
            heroParams = Units.Params(50);
            heroParams.CriticalChance = 100;
            // Full evasion stops even a hit whose critical chance is 100.
            Assert.Equal(0, Strike(Units.Hero(heroParams, "FamilySword"), Units.Enemy(0, UnitType.Beasts, (EnemyAttributeId.Evasion, 100))));
            // A certain block with a shield of 10 lessens the hit to 30 instead of stopping it.
            Assert.Equal(30, Strike(Units.Hero(heroParams, "FamilySword"), Units.Enemy(10, UnitType.Beasts, (EnemyAttributeId.Blocking, 100), (EnemyAttributeId.Shield, 10))));
        }

        [Fact]
        public void CriticalHitsPoisonAndDrainWithTheWeaponsAttributes()
        {
            var heroParams = Units.Params(50, (AttributeId.Poison, 7), (AttributeId.Vampiric, 50));
            var hero = Units.Hero(heroParams, "FamilySword");
            var enemy = Units.Enemy(20);

            // A known starting health lets the drain be read as a difference.
            hero.Health = 500;
            // This strike is not critical, so neither poison nor drain applies.
            Strike(hero, enemy);
            Assert.Null(enemy.GetComponent<Poison>());
            Assert.Equal(500, hero.Health);

            heroParams.CriticalChance = 100;
            // With every hit critical, the 30 left after protection doubles to 60, and half of
            // that, 30, is drained back to the hero.
            Strike(hero, enemy);
            Assert.Equal(7, enemy.GetComponent<Poison>().Damage);
            Assert.Equal(530, hero.Health);

            // A second critical adds another 7 to the same poison rather than adding a second
            // poison.
            Strike(hero, enemy);
            Assert.Equal(14, enemy.GetComponent<Poison>().Damage);

            // The kill is handled through UI.Battle, so it needs this hero and an initialized
            // location.
            UI.Battle.Hero = hero;
            UI.Battle.Initialize(Locations.Get("Village.1"));
            // Only 10 health is left. The expected 565 matches 30 drained on the previous strike
            // and 5, half of those 10, on this one.
            enemy.Health = 10;
            Strike(hero, enemy);
            Assert.Equal(565, hero.Health);
        }

        /// <summary>
        /// Returns the total health the enemy has lost since full, so repeated calls on one enemy
        /// give a running sum.
        /// </summary>
        private static int Strike(Hero hero, Enemy enemy)
        {
            hero.Target = enemy;
            hero.Attack();

            return enemy.HealthMax - enemy.Health;
        }

        [Fact]
        public void EnemiesStrikeThroughTheHerosProtectionEvasionAndShield()
        {
            // Seeds Unity's random generator so the rolls are the same on every run.
            Random.InitState(3);

            // 30 damage less 10 protection leaves 20. The defense effect of 100 brings it down to
            // 10, and a critical doubles it to 40.
            Assert.Equal(20, Struck(Units.Params(0, (AttributeId.Protection, 10)), false));
            Assert.Equal(10, Struck(Units.Params(0, (AttributeId.Protection, 10)), false, 100));
            Assert.Equal(40, Struck(Units.Params(0, (AttributeId.Protection, 10)), true));

            var evasive = Units.Params(0);

            evasive.Evasion = 100;
            // Full evasion keeps the hero at full health through all 20 rounds, so nothing is
            // taken.
            Assert.Equal(0, Struck(evasive, false));

            var shielded = Units.Params(0, (AttributeId.Protection, 10), (AttributeId.ShieldBlock, 5));

            shielded.BlockChance = 100;
            // A certain block with shield block 5 leaves 15 of the 40 a critical would deal.
            Assert.Equal(15, Struck(shielded, true));
        }

        /// <summary>
        /// What one attack of an enemy (30 damage) takes from the hero
        /// </summary>
        private static int Struck(HeroParams heroParams, bool critical, int defense = 0)
        {
            var hero = Units.Hero(heroParams, "FamilySword");
            var enemy = Units.Enemy(0, UnitType.Beasts, (EnemyAttributeId.CriticalChance, critical ? 101 : 0));

            if (defense > 0)
            {
                hero.ActiveEffects.Add(ActiveEffectId.AdrenalineDefense, new ActiveEffect { Attributes = { { SkillAttributeId.IncDefense, defense } } });
            }

            // Equal minimum and maximum make every enemy hit exactly 30, the figure the expected
            // values start from.
            enemy.Params.AttackMin = enemy.Params.AttackMax = 30;
            enemy.Params.HitFrames = new List<int>();
            enemy.Target = hero;

            // Repeats up to 20 rounds and stops at the first lost health, so a round that does no
            // harm is simply followed by another. A hero who is never hurt comes out with 0.
            for (var i = 0; i < 20 && hero.Health == hero.HealthMax; i++)
            {
                enemy.AttackLoop();
                Units.Wait(1);
                // Kills the tasks scheduled under the enemy's Id before the next round calls
                // AttackLoop again.
                TaskScheduler.Kill(enemy.Id);
            }

            return hero.HealthMax - hero.Health;
        }

        [Fact]
        public void KilledMonstersGiveExpWithTheirBonuses()
        {
            var battle = UI.Battle;
            // Reads the private wave counter by reflection so the test can jump past the regular
            // waves.
            var wave = typeof(Battle).GetField("_wave", BindingFlags.NonPublic | BindingFlags.Instance);

            battle.Hero = Units.Hero(Units.Params(1), "FamilySword");
            battle.Initialize(Locations.Get("Village.1"));

            // Reinitializes the battle, sets each source of bonus, kills a 1000-exp enemy and
            // returns the experience gained. The ads bonus is removed afterwards so it does not
            // reach the next call.
            int Exp(bool critical, int overhit, int incExp = 0, float adsBonus = 0, Location location = null, bool trial = false, int startExp = 0)
            {
                battle.Initialize(location ?? Locations.Get("Village.1"), false, trial);
                battle.Hero.Params.Attributes[AttributeId.IncExp] = incExp;
                AdsReward.ExpBonus = adsBonus;
                Profile.Instance.Exp = startExp;

                var enemy = Units.Enemy(0);

                enemy.Params.Exp = 1000;
                battle.MonsterKilled(enemy, critical, overhit);
                AdsReward.RemoveBonus();

                return Profile.Instance.Exp.Int - startExp;
            }

            // Base 1000. A critical kill or an overhit of 100 adds 20% for 1200, while an overhit
            // of 60000 adds nothing. IncExp 10 gives 1100 and an ads bonus of 0.5 gives 1500.
            // DarkForest.5 and a trial give nothing.
            Assert.Equal(1000, Exp(false, 0));
            Assert.Equal(1200, Exp(true, 0));
            Assert.Equal(1200, Exp(false, 100));
            Assert.Equal(1000, Exp(false, 60000));
            Assert.Equal(1100, Exp(false, 0, 10));
            Assert.Equal(1500, Exp(false, 0, 0, 0.5f));
            Assert.Equal(0, Exp(false, 0, 0, 0, Locations.Get("DarkForest.5")));
            Assert.Equal(0, Exp(true, 0, 0, 0, null, true));

            battle.Initialize(Locations.Get("Village.1"));
            // One past the location's enemy count, the kill is expected to give twice a level 1
            // Rat's experience.
            wave.SetValue(battle, battle.Location.EnemyCount + 1);
            Profile.Instance.Exp = 0;
            battle.MonsterKilled(Units.Enemy(0), false, 0);
            Assert.Equal(2 * Enemies.GetParams("Rat", 1).Exp, Profile.Instance.Exp.Int);
            // Removes what the kills dropped so later checks start from an empty ground.
            battle.Ground.Clear();

            // Seeded so the drops repeat each run. Each of five kills worth exactly 1 gold is
            // expected to leave its own coin showing 1.
            Random.InitState(1);
            battle.Initialize(Locations.Get("Village.1"));

            for (var i = 0; i < 5; i++)
            {
                var poor = Units.Enemy(0);

                poor.Params.GoldMin = poor.Params.GoldMax = 1;
                battle.MonsterKilled(poor, false, 0);
            }

            Assert.Equal(new[] { "1", "1", "1", "1", "1" }, battle.Ground.GetComponentsInChildren<DropCoinButton>().Select(i => i.Params));
            battle.Ground.Clear();
        }

        [Fact]
        public void AQuickTapOnAPentagramCellCompletesTheCast()
        {
            var battle = UI.Battle;

            battle.Hero = Units.Hero(Units.Params(1), "FamilySword");
            battle.Pentagram.Initialize(false);
            // Empties the engine log so the check below sees only what the tap writes.
            EngineLog.Take();

            var cell = battle.Pentagram.GetComponentsInChildren<UIBasicSprite>().First(i => i.name == "Cell0");
            // Turns the cell's position in the UI root into screen coordinates by moving the
            // origin by half the screen size.
            var position = (Vector2) Host.Scene.UIRoot.InverseTransformPoint(cell.transform.position) + new Vector2(Screen.width, Screen.height) / 2;

            // A press and a release one frame apart make the quick tap.
            Input.SetPointer(position, true);
            Units.Wait(Host.Game.FrameTime);
            Input.SetPointer(position, false);
            Units.Wait(Host.Game.FrameTime);

            Assert.DoesNotContain(EngineLog.Take(), i => i.StartsWith("error"));
            // A completed cast turns the pentagram off.
            Assert.False(battle.Pentagram.enabled);
            Units.Wait(0.5f);
            battle.Pentagram.Cleanup();
        }

        [Fact]
        public void WavesComeInTheLocationsOrder()
        {
            var battle = UI.Battle;

            battle.Hero = Units.Hero(Units.Params(1), "FamilySword");

            // Runs three waves past the location's enemy count. It keeps each wave's enemies and
            // clears the list, so the next wave is captured on its own.
            List<List<Enemy>> Waves(string location)
            {
                var waves = new List<List<Enemy>>();

                battle.Initialize(Locations.Get(location));

                for (var i = 0; i < battle.Location.EnemyCount + 3; i++)
                {
                    battle.CreateNextWave();
                    waves.Add(battle.Enemies.ToList());
                    battle.Enemies.Clear();
                }

                battle.Ground.Clear();

                return waves;
            }

            var forest = Waves("RoyalForest.5");
            var monsters = forest.Take(10).Select(i => i.Single().Params).ToList();

            Assert.All(monsters, i => Assert.Contains(i.Id, new[] { "Goblin", "GoblinArcher", "Wolf" }));
            // Pairs each of the first ten monsters with the one before it, so no monster type
            // comes twice in a row.
            Assert.All(monsters.Skip(1).Zip(monsters), i => Assert.NotEqual(i.First.Id, i.Second.Id));
            // Wave 10 is the Bear alone, wave 11 is three enemies with the archer not in front,
            // and wave 12 is a chest. The wave after that is empty, and the location ends up
            // cleared.
            Assert.Equal("Bear", forest[10].Single().Params.Id);
            Assert.Equal(new[] { "Goblin", "Goblin", "GoblinArcher" }, forest[11].Select(i => i.Params.Id));
            Assert.Equal(new[] { true, true, false }, forest[11].Select(i => i.Front));
            Assert.Equal("Chest", forest[12].Single().Params.Id);
            Assert.Empty(forest[13]);
            Assert.Contains("RoyalForest.5", Profile.Instance.ClearedLocations);

            var swamp = Waves("Swamp.5");

            // Wave 6 in the swamp brings five enemies, three of them in front, and wave 12 brings
            // the Necromancer.
            Assert.Equal(5, swamp[6].Count);
            Assert.Equal(3, swamp[6].Count(i => i.Front));
            Assert.Equal("Necromancer", swamp[12].Single().Params.Id);

            // The first eight village waves are single monsters whose levels never fall and end
            // higher than they start.
            var village = Waves("Village.1").Take(8).Select(i => i.Single().Params.Level).ToList();

            Assert.Equal(village.OrderBy(i => i), village);
            Assert.True(village.Last() > village.First());
        }
    }
}
