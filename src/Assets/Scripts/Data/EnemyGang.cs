using System;
using System.Collections.Generic;
using Assets.Scripts.Behaviour;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class EnemyGang
    {
        /// <summary>
        /// The wave of the gang, -1 for the boss wave
        /// </summary>
        public int Index;

        public List<EnemyParamsContainer> Enemies;

        public List<int> Levels;

        public GangFormation Formation;
    }
}
