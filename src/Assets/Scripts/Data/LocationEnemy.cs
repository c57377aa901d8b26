/*
 * Gives an enemy container a level range and a chance; Id reads through Enemy.EnemyParams, so
 * Enemy must be set before Id is read.
 */
using System;
using Assets.Scripts.Common;
using Assets.Scripts.Behaviour;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class LocationEnemy
    {
        public EnemyParamsContainer Enemy;

        public int LevelMin;

        public int LevelMax;

        public int Chance;

        public string Id
        {
            get
            {
                return this.Enemy.EnemyParams.Id;
            }
        }
    }
}
