/*
 * Registers each child EnemyParamsContainer's EnemyParams under the container's object name and
 * builds level-scaled copies on request. Start fills the static Units table and must run before
 * GetParams; a repeated name makes Dictionary.Add throw. GetParams derives a missing Exp, then
 * scales health, attack, protection, Exp, gold and most attributes by IncByLevel.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Database
{
    public class Enemies : Script
    {
        public static readonly Dictionary<string, EnemyParams> Units = new Dictionary<string, EnemyParams>();

        public void Start()
        {
            EnemyParamsContainer[] componentsInChildren = base.GetComponentsInChildren<EnemyParamsContainer>();
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                EnemyParamsContainer enemyParamsContainer = componentsInChildren[i];
                EnemyParams enemyParams = enemyParamsContainer.EnemyParams;
                enemyParams.Id = enemyParamsContainer.name;
                if (enemyParams.AnimationParams.Path == "Auto")
                {
                    enemyParams.AnimationParams.Path = enemyParamsContainer.ResolvePath();
                }
                Enemies.Units.Add(enemyParams.Id, enemyParams);
            }
        }

        public static EnemyParams GetParams(string id, int level)
        {
            if (!Enemies.Units.ContainsKey(id))
            {
                throw new Exception("Not found: " + id);
            }
            EnemyParams enemyParams = Enemies.Units[id].Clone();
            // A negative Exp is derived from stats: Health + 10×Protection, plus
            // 10×(AttackMin+AttackMax)/AttackDelay for attacking enemies, doubled for ranged ones.
            // Example: Health 50, Protection 2, attack 3–5 and delay 2 give 70 + 40 = 110, or 220
            // with Range > 0.
            if (enemyParams.Exp < 0)
            {
                enemyParams.Exp = enemyParams.Health + 10 * enemyParams.Protection;
                if (enemyParams.AttackMin > 0)
                {
                    enemyParams.Exp += (int)(10f * (enemyParams.AttackMin + enemyParams.AttackMax) / enemyParams.AttackDelay);
                    if (enemyParams.Range > 0)
                    {
                        enemyParams.Exp += (int)(1f * enemyParams.Exp);
                    }
                }
                // The 0f factor makes this term add nothing, whatever the attribute count.
                enemyParams.Exp += (int)(0f * enemyParams.Exp * enemyParams.Attributes.Count);
            }
            enemyParams.Level = level;
            enemyParams.Health = Enemies.IncByLevel(enemyParams.Health, level, 0.2, 1);
            enemyParams.AttackMin = Enemies.IncByLevel(enemyParams.AttackMin, level, 0.15, 0);
            enemyParams.AttackMax = Enemies.IncByLevel(enemyParams.AttackMax, level, 0.15, 0);
            enemyParams.Protection = Enemies.IncByLevel(enemyParams.Protection, level, 0.15, 0);
            // Exp, including a value derived above, grows 20% per level, like health.
            enemyParams.Exp = Enemies.IncByLevel(enemyParams.Exp, level, 0.2, 1);
            enemyParams.GoldMin = Enemies.IncByLevel(enemyParams.GoldMin, level, 0.3, 0);
            enemyParams.GoldMax = Enemies.IncByLevel(enemyParams.GoldMax, level, 0.3, 0);
            foreach (EnemyAttribute attribute in enemyParams.Attributes)
            {
                EnemyAttributeId attributeId = attribute.Id;
                // Blocking, critical chance and evasion keep their base values; other attributes
                // grow 15% per level.
                if (attributeId != EnemyAttributeId.Blocking && attributeId != EnemyAttributeId.CriticalChance && attributeId != EnemyAttributeId.Evasion)
                {
                    attribute.Value = Enemies.IncByLevel(attribute.Value, level, 0.15, 0);
                }
            }
            return enemyParams;
        }

        /// <summary>
        /// Multiplies by (1 + inc)^(level − 1) and truncates, so level 1 keeps the base value; e.g.
        /// 100 at level 2 with inc 0.2 becomes 120 before ZeroRound is applied.
        /// </summary>
        private static int IncByLevel(int value, int level, double inc, int demicals = 0)
        {
            value = (int)(value * Math.Pow(1.0 + inc, level - 1));
            return Extensions.ZeroRound(value, demicals);
        }
    }
}
