/*
 * Defines a combat location's enemy lineup and rewards, and derives player-facing numbers from
 * them using the enemy database and the player's profile.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class Location : LocationBase
    {
        public int EnemyCount;

        public List<LocationEnemy> MainEnemies;

        public LocationEnemy Boss;

        public List<LocationReward> RewardItems;

        public LocationEnemy PreBoss;

        public List<EnemyGang> EnemyGangs;

        public bool NoChest;

        public DialogParams Dialog;

        /// <summary>
        /// Lists each reward as "Name (Chance%)" separated by commas; with no RewardItems the
        /// result is an empty string.
        /// </summary>
        public string RewardToString()
        {
            List<string> rewards = new List<string>();
            if (this.RewardItems != null)
            {
                foreach (LocationReward reward in this.RewardItems)
                {
                    rewards.Add(string.Format("{0} ({1}%)", Database.Items.Get(reward.Id, 0).Name, reward.Chance));
                }
            }
            return string.Join(", ", rewards.ToArray());
        }

        /// <summary>
        /// Adds the Exp of the main enemies and the boss at their midpoint level (integer division:
        /// 3 and 6 give 4). Gang enemies count at the level stored at the same index in
        /// gang.Levels. The result is exp × EnemyCount / 1000 in integer division, e.g. 2500 × 3 /
        /// 1000 = 7.
        /// </summary>
        public int CalcGold()
        {
            int exp = 0;
            foreach (LocationEnemy enemy in this.MainEnemies)
            {
                exp += Database.Enemies.GetParams(enemy.Id, (enemy.LevelMin + enemy.LevelMax) / 2).Exp;
            }
            if (this.Boss.Enemy != null)
            {
                exp += Database.Enemies.GetParams(this.Boss.Id, (this.Boss.LevelMin + this.Boss.LevelMax) / 2).Exp;
            }

            foreach (EnemyGang gang in this.EnemyGangs)
            {
                for (int i = 0; i < gang.Enemies.Count; i++)
                {
                    exp += Database.Enemies.GetParams(gang.Enemies[i].EnemyParams.Id, gang.Levels[i]).Exp;
                }
            }
            return exp * this.EnemyCount / 1000;
        }

        /// <summary>
        /// An uncleared location gives 100, a cleared one 0.
        /// </summary>
        public int CalcGemChance()
        {
            return Profile.Instance.ClearedLocations.Contains(this.Id) ? 0 : 100;
        }
    }
}
