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

        public string RewardToString()
        {
            List<string> list = new List<string>();
            if (this.RewardItems != null)
            {
                foreach (LocationReward current in this.RewardItems)
                {
                    list.Add(string.Format("{0} ({1}%)", Database.Items.Get(current.Id, 0).Name, current.Chance));
                }
            }
            return string.Join(", ", list.ToArray());
        }

        public int CalcGold()
        {
            int num = 0;
            foreach (LocationEnemy current in this.MainEnemies)
            {
                num += Database.Enemies.GetParams(current.Id, (current.LevelMin + current.LevelMax) / 2).Exp;
            }
            if (this.Boss.Enemy != null)
            {
                num += Database.Enemies.GetParams(this.Boss.Id, (this.Boss.LevelMin + this.Boss.LevelMax) / 2).Exp;
            }

            foreach (EnemyGang current2 in this.EnemyGangs)
            {
                for (int i = 0; i < current2.Enemies.Count; i++)
                {
                    num += Database.Enemies.GetParams(current2.Enemies[i].EnemyParams.Id, current2.Levels[i]).Exp;
                }
            }
            int result = num * this.EnemyCount / 1000;
            return result;
        }

        public int CalcGemChance()
        {
            return Profile.Instance.ClearedLocations.Contains(this.Id) ? 0 : 100;
        }
    }
}
