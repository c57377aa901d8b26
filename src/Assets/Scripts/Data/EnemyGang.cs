/*
 * Serializable enemy group: an index, enemy containers, a list of levels and a formation.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Behaviour;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class EnemyGang
    {
        public int Index; // -1: the boss wave

        public List<EnemyParamsContainer> Enemies;

        public List<int> Levels;

        public GangFormation Formation;
    }
}
