/*
 * Simulates a hero clearing a location and writes the results straight into the shared
 * Profile.Instance. Simulate runs up to 20 tries. Each try re-reads hero params, spends skill
 * points in SimulateLeveling and shops in SimulateShop, then fights the enemies that GetNextEnemy
 * yields through SimulateBattle. Each try stands for five averaged runs at once: health is scaled
 * by 5, while gold and exp from kills are divided by 5. Gold, exp, levels and gear gained in a
 * failed try are kept, so each retry starts from a stronger profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Database;
using Assets.Scripts.Database.Funcs;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts
{
    public static class Simulator
    {
        /// <summary>
        /// Counts every time step of SimulateBattle across all calls, with one hero hit per step.
        /// </summary>
        public static int Taps;

        /// <summary>
        /// Returns true when a try clears the location, which also records the location in
        /// ClearedLocations and adds the clear reward.
        /// </summary>
        public static bool Simulate(string locationId)
        {
            var success = false;

            int tries;
            var heroHealth = 0f;
            var heroParams = new HeroParams();
            for (tries = 0; tries < 20; tries++)
            {
                heroParams = Calculator.GetHeroParams();
                var location = Database.Locations.Get(locationId);
                // Five times the location's enemies, matching the five averaged runs; the five
                // extra fights after them are the boss or gang, one per run.
                int enemyCount = 5 * location.EnemyCount;
                heroHealth = 5 * heroParams.HealthMax.Float;

                SimulateLeveling();
                SimulateShop();

                for (int i = 0; i < enemyCount + 5; i++)
                {
                    var enemyParams = GetNextEnemy(i, enemyCount, location);

                    SimulateBattle(heroParams, enemyParams, 5, ref heroHealth);
                    if (heroHealth <= 0)
                        break;
                }

                if (heroHealth > 0)
                {
                    Profile.Instance.Items.Single(j => j.Id == "Gold").Count += location.CalcGold() * 5;
                    Profile.Instance.ClearedLocations.Add(locationId);
                    success = true;
                    break;
                }
            }

            // Percent of one run's max health left, undoing the factor of 5: HealthMax 100 and
            // heroHealth 250 give 250/5/100*100 = 50%.
            double remainHp = Math.Round(heroHealth / 5 / heroParams.HealthMax.Float * 100);
            // Profile.Items must hold exactly one Gold item, or Single throws.
            var gold = Profile.Instance.Items.Single(j => j.Id == "Gold");
            // On success tries still holds the index of the winning try, hence the +1; on failure
            // the loop ended with tries at 20.
            if (success)
                Debug.Log(string.Format("Уровень {0} пройден с {1} попытки, осталось {2}% HP, уровень: {3}, золото: {4}, параметры: {5}", locationId, tries + 1, remainHp, Profile.Instance.Level, gold.Count, Profile.Instance.Characteristics.ToJson()));
            else
                Debug.Log(string.Format("Уровень {0} НЕ пройден с {1} попытки, уровень: {2}, золото: {3}, параметры: {4}", locationId, tries, Profile.Instance.Level, gold.Count, Profile.Instance.Characteristics.ToJson()));

            // Kill rewards arrive divided by 5, so exp and gold are rounded back to whole values
            // here.
            Profile.Instance.Exp = Math.Round(Profile.Instance.Exp.Float);
            gold.Count = Math.Round(gold.Count.Float);

            return success;
        }

        /// <summary>
        /// Spends every skill point, putting each fifth into Constitution and the rest into
        /// Strength, so 12 points give Constitution +2 and Strength +10.
        /// </summary>
        private static void SimulateLeveling()
        {
            if (Profile.Instance.SkillPoints >= 0)
            {
                // skillPoints is captured once, so decrementing the profile's points inside the
                // loop does not shorten the loop.
                for (int skillPoints = Profile.Instance.SkillPoints.Int, j = 1; j <= skillPoints; j++)
                {
                    Profile.Instance.SkillPoints--;

                    if (j % 5 == 0)
                    {
                        Profile.Instance.Characteristics.Constitution++;
                    }

                    else
                    {
                        Profile.Instance.Characteristics.Strength++;
                    }
                }
            }
        }

        /// <summary>
        /// Picks the enemy for a fight index: regular enemies while index &lt; enemyCount, then the
        /// boss, or, if there is no boss, the first gang merged into one enemy.
        /// </summary>
        static EnemyParams GetNextEnemy(int index, int enemyCount, Location location)
        {
            EnemyParams enemyParams;

            if (index < enemyCount)
            {
                // Each enemy is added Chance times, so the random index picks enemies weighted by
                // Chance.
                var enemies = new List<LocationEnemy>();
                foreach (var locationEnemy in location.MainEnemies)
                    for (var j = 0; j < locationEnemy.Chance; j++)
                        enemies.Add(locationEnemy);
                var enemy = enemies[CRandom.GetRandom(enemies.Count)];

                // Level rises linearly through the location: LevelMin 2, LevelMax 6, enemyCount 10
                // and index 5 give 2 + round(4 * 0.5) = 4.
                int enemyLevel = enemy.LevelMin + (int)Math.Round((enemy.LevelMax - enemy.LevelMin) * (float)index / enemyCount);
                enemyParams = Database.Enemies.GetParams(enemy.Id, enemyLevel);
            }

            else if (location.Boss.Enemy != null)
            {
                var enemy = location.Boss;
                // Always resolves to the boss's LevelMax.
                int enemyLevel = enemy.LevelMin + (int)Math.Round((float)(enemy.LevelMax - enemy.LevelMin));
                enemyParams = Database.Enemies.GetParams(enemy.Id, enemyLevel);
            }

            else
            {
                // Health, attacks, exp and gold are summed over the gang members, while attack
                // delay and protection are averaged, with protection truncated to int.
                var enemyParameters = new List<EnemyParams>();

                for (int j = 0; j < location.EnemyGangs[0].Enemies.Count; j++)
                    enemyParameters.Add(Database.Enemies.GetParams(location.EnemyGangs[0].Enemies[j].EnemyParams.Id, location.EnemyGangs[0].Levels[j]));

                enemyParams = new EnemyParams
                {
                    Health = enemyParameters.Sum(j => j.Health),
                    AttackMin = enemyParameters.Sum(j => j.AttackMin),
                    AttackMax = enemyParameters.Sum(j => j.AttackMax),
                    AttackDelay = enemyParameters.Average(j => j.AttackDelay),
                    Protection = (int)enemyParameters.Average(j => j.Protection),
                    Exp = enemyParameters.Sum(j => j.Exp),
                    GoldMin = enemyParameters.Sum(j => j.GoldMin),
                    GoldMax = enemyParameters.Sum(j => j.GoldMax),
                };
            }

            return enemyParams;
        }

        /// <summary>
        /// Upgrades the weapon by damage, heavy armor and the helmet by protection, then tops up
        /// potions.
        /// </summary>
        private static void SimulateShop()
        {
            Buy(ItemType.Weapon, null, AttributeId.DamageMin, AttributeId.DamageMax);
            Buy(ItemType.Armor, new List<ItemTag> { ItemTag.Heavy }, AttributeId.Protection);
            Buy(ItemType.Helmet, null, AttributeId.Protection);
            BuyPotions();
        }

        private static void BuyPotions()
        {
            var item = Profile.Instance.Items.SingleOrDefault(j => j.Id == "HealthPotionSmall");
            var gold = Profile.Instance.Items.Single(j => j.Id == "Gold");
            var price = Items.Get("HealthPotionSmall", 0).Price;
            if (item == null || item.Count < 3)
            {
                // Buys up to a total of 3: holding 1 potion gives missing = 2, and buying stops
                // early once gold drops below the price.
                int missing = 3 - (item == null ? 0 : item.Count.Int);
                for (int i = 0; i < missing && gold.Count >= price; i++)
                {
                    gold.Count -= price;
                    if (item == null)
                    {
                        item = new MemoItem("HealthPotionSmall");
                        Profile.Instance.Items.Add(item);
                    }
                    else
                        item.Count++;
                }
            }
        }

        /// <summary>
        /// Passing the same attribute twice doubles every sum equally, so the ranking and the
        /// comparison with the equipped item are unchanged.
        /// </summary>
        static void Buy(ItemType type, List<ItemTag> tags, AttributeId attributeId)
        {
            Buy(type, tags, attributeId, attributeId);
        }

        static void Buy(ItemType type, List<ItemTag> tags, AttributeId attributeId1, AttributeId attributeId2)
        {
            var items = new List<ItemParams>();

            // Each shop's stock joins the candidates only after its gate location has been
            // cleared.
            if (Profile.Instance.ClearedLocations.Contains("Village.2"))
                items.AddRange(Database.Shops.Get("VillageShop").Items.Select(i => Items.Get(i)).ToList());

            if (Profile.Instance.ClearedLocations.Contains("RoyalForest.3"))
                items.AddRange(Database.Shops.Get("HunterShop").Items.Select(i => Items.Get(i)).ToList());

            if (Profile.Instance.ClearedLocations.Contains("DarkForest.1"))
                items.AddRange(Database.Shops.Get("KoboldShop").Items.Select(i => Items.Get(i)).ToList());

            // SingleOrDefault throws if two equipped items share this type.
            var equipped = Profile.Instance.Equipped.Select(i => Database.Items.Get(i)).SingleOrDefault(i => i.Type == type);

            // Candidates must match the type, meet the strength and dexterity requirements and be
            // affordable with current gold before any resale refund; the best attribute sum comes
            // first.
            var chooseItems = items.Where(i => i.Type == type && Profile.Instance.Characteristics.Strength >= i.GetAttribute(AttributeId.ReqStrength) && Profile.Instance.Characteristics.Dexterity >= i.GetAttribute(AttributeId.ReqDexterity) && Profile.Instance.Items.Single(j => j.Id == "Gold").Count >= i.Price).OrderByDescending(i => i.GetAttribute(attributeId1) + i.GetAttribute(attributeId2)).ToList();

            if (equipped != null)
            {
                // With something equipped, only strictly better items remain.
                chooseItems = chooseItems.Where(i => i.GetAttribute(attributeId1) + i.GetAttribute(attributeId2) > equipped.GetAttribute(attributeId1) + equipped.GetAttribute(attributeId2)).ToList();
            }

            if (tags != null)
            {
                chooseItems = chooseItems.Where(i => i.Tags.Any(t => tags.Contains(t))).ToList();
            }

            if (chooseItems.Any())
            {
                // The old item is sold back for half its price before the top candidate is bought.
                if (equipped != null)
                {
                    Profile.Instance.Items.Single(j => j.Id == "Gold").Count += equipped.Price / 2;
                    Profile.Instance.Equipped.RemoveAll(i => i.Id == equipped.Id);
                }

                Profile.Instance.Equipped.Add(new MemoItem(chooseItems[0].Id));
                Profile.Instance.Items.Single(j => j.Id == "Gold").Count -= chooseItems[0].Price;
                Debug.Log("Герой купил " + chooseItems[0].Id);
            }
        }

        /// <summary>
        /// Runs one fight in 0.125 steps, at most 8000 of them; heroHealth is passed by ref so
        /// damage carries over to the location's next fights.
        /// </summary>
        private static void SimulateBattle(HeroParams heroParams, EnemyParams enemyParams, float averaging, ref float heroHealth)
        {
            float enemyTime = Behaviour.Enemy.GetAttackDelay(enemyParams.AttackDelay, enemyParams.Range, heroParams.Attributes[AttributeId.Range].Int);

            for (float time = 0f; time < 1000f; time += 0.125f)
            {
                Taps++;
                // Hero damage is a random roll minus enemy protection, floored at 1, so every hit
                // lowers enemy health.
                var damage = CRandom.GetRandom(heroParams.Attributes[AttributeId.DamageMin].Int, heroParams.Attributes[AttributeId.DamageMax].Int + 1) - enemyParams.Protection;
                enemyParams.Health -= Math.Max(1, damage);

                // At or below 15% of max health, one potion is drunk per step while any remain,
                // and the last one is removed from Items.
                if (heroHealth <= 0.15f * heroParams.HealthMax)
                {
                    var item = Profile.Instance.Items.SingleOrDefault(i => i.Id == "HealthPotionSmall");
                    if (item != null)
                    {
                        heroHealth += Items.Get("HealthPotionSmall", 0).GetAttribute(AttributeId.RestoreHealth);
                        if (item.Count > 1)
                        {
                            item.Count--;
                        }
                        else
                        {
                            Profile.Instance.Items.Remove(item);
                        }
                    }
                }

                // Death is checked before the enemy's attack, so a killed enemy does not strike
                // back; rewards are divided by averaging.
                if (enemyParams.Health <= 0)
                {
                    Profile.Instance.Items.Single(k => k.Id == "Gold").Count += CRandom.GetRandom(enemyParams.GoldMin, enemyParams.GoldMax + 1) / averaging;
                    var needExp = DatabaseFuncs.GetExp(Profile.Instance.Level.Int + 1);
                    Profile.Instance.Exp += enemyParams.Exp / averaging;

                    // At most one level per kill, granting 5 skill points and keeping the excess
                    // exp.
                    if (Profile.Instance.Exp >= needExp)
                    {
                        Profile.Instance.Level++;
                        Profile.Instance.SkillPoints += 5;
                        Profile.Instance.Exp -= needExp;
                    }

                    break;
                }

                // Enemies without a positive delay never attack; otherwise they strike each time
                // the clock reaches enemyTime, dealing damage minus hero protection floored at 0,
                // and the next strike is scheduled AttackDelay later.
                if (enemyParams.AttackDelay > 0 && time >= enemyTime)
                {
                    var dmg = CRandom.GetRandom(enemyParams.AttackMin, enemyParams.AttackMax + 1) - heroParams.Attributes[AttributeId.Protection].Int;
                    heroHealth -= Math.Max(0, dmg);
                    enemyTime += enemyParams.AttackDelay;
                }

                if (heroHealth <= 0)
                    return;
            }
        }
    }
}
