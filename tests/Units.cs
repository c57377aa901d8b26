/*
 * Builds heroes and enemies in-process from the game's prefabs, for tests that call the game's
 * code directly instead of through the host. Holder and Hero first touch Play.Scene so the Game
 * and its static state exist before any prefab is instantiated. Every unit sits under one inactive
 * holder, and Wait advances time by stepping EngineLoop in frames of Host.Game.FrameTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Database;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Heroes and enemies made from the game's prefabs in the host's scene, kept inactive so that only the test moves them;
    /// the battle's ground is shown for the effects
    /// </summary>
    public static class Units
    {
        /// <summary>
        /// Created once and shared by every unit for the rest of the process.
        /// </summary>
        private static Transform _holder;

        private static Transform Holder
        {
            get
            {
                if (_holder == null)
                {
                    // Forces Play.Scene to build the Game before the first GameObject is made.
                    _ = Play.Scene;
                    _holder = new GameObject("Test units").transform;
                    _holder.gameObject.SetActive(false);
                }

                return _holder;
            }
        }

        public static HeroParams Params(int damage, params (AttributeId Id, int Value)[] attributes)
        {
            // Every AttributeId starts at 0, so attributes a test does not name add nothing.
            var all = Enum.GetValues(typeof(AttributeId)).Cast<AttributeId>().ToDictionary(i => i, i => (ProtectedValue) 0);

            // Min and max are both set, so the damage range is the single value given.
            all[AttributeId.DamageMin] = all[AttributeId.DamageMax] = damage;

            foreach (var attribute in attributes)
            {
                // Given attributes override the zeroes, and a DamageMin or DamageMax here
                // overrides damage.
                all[attribute.Id] = attribute.Value;
            }

            // Accuracy 100 with no critical chance, evasion or block.
            return new HeroParams { HealthMax = 1000, EnergyMax = 100, Accuracy = 100, Evasion = 0, CriticalPower = 100, CriticalChance = 0, CriticalExpert = 0, BlockChance = 0, Attributes = all };
        }

        public static Hero Hero(HeroParams heroParams, params string[] equipped)
        {
            _ = Play.Scene;
            Assets.Scripts.Interface.UI.Battle.Panel.SetActive(true);
            Profile.Load(700);
            // JunoGloves is always appended, as in Play.Hero's default equipment; passing it too
            // lists it twice.
            Profile.Instance.Equipped = equipped.Append("JunoGloves").Select(i => new MemoItem(i)).ToList();

            var hero = PrefabsHelper.Instantiate("Hero", Holder).GetComponent<Hero>();

            hero.Initialize(heroParams, 0);

            return hero;
        }

        /// <summary>
        /// A rat with a lot of health that never evades nor strikes critically unless told to
        /// </summary>
        public static Enemy Enemy(int protection, UnitType type = UnitType.Beasts, params (EnemyAttributeId Id, int Value)[] attributes)
        {
            // Rat level 1 parameters are the base; health, protection, type, gold and attributes
            // are then replaced.
            var enemyParams = Enemies.GetParams("Rat", 1);

            enemyParams.Health = 100000;
            enemyParams.Protection = protection;
            enemyParams.Type = type;
            enemyParams.GoldMin = enemyParams.GoldMax = 0;
            // Evasion and CriticalChance are set to -1 first, and the caller's attributes follow
            // them in the list.
            enemyParams.Attributes = new List<EnemyAttribute> { new EnemyAttribute { Id = EnemyAttributeId.Evasion, Value = -1 }, new EnemyAttribute { Id = EnemyAttributeId.CriticalChance, Value = -1 } }
                .Concat(attributes.Select(i => new EnemyAttribute { Id = i.Id, Value = i.Value })).ToList();

            var enemy = PrefabsHelper.Instantiate("Enemy", Holder).GetComponent<Enemy>();

            enemy.Initialize(enemyParams, 0);

            return enemy;
        }

        /// <summary>
        /// Runs the frames (tasks, effects) for the seconds
        /// </summary>
        public static void Wait(float seconds)
        {
            // Steps whole frames while the summed time is below seconds, so a partial frame rounds
            // up to a full step and zero or negative seconds run none.
            for (var time = 0f; time < seconds; time += Host.Game.FrameTime)
            {
                EngineLoop.Step(Host.Game.FrameTime);
            }
        }
    }
}
