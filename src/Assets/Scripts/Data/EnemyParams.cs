/*
 * Holds serializable enemy data: combat stats, a gold range, attributes, tags, animation settings,
 * hit frames and item drops with chances. Clone returns a copy whose attribute list can be edited
 * without touching the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class EnemyAttribute
    {
        public EnemyAttributeId Id;

        public int Value;
    }

    [Serializable]
    public class EnemyDropItem
    {
        public ItemParamsContainer Item;

        public int Chance;
    }

    [Serializable]
    public class EnemyParams
    {
        [HideInInspector]
        public string Id;

        public UnitType Type;

        [HideInInspector]
        public int Level;

        public int Health;

        public int AttackMin;

        public int AttackMax;

        public float AttackDelay;

        public int Range;

        public int Protection;

        public int Exp; // below zero: calculated from the other parameters

        public int GoldMin;

        public int GoldMax;

        public List<EnemyAttribute> Attributes;

        public List<EnemyTag> Tags;

        public AnimationParamsCommon AnimationParams;

        public List<int> HitFrames;

        public List<EnemyDropItem> DropItems;

        public EnemyParams Clone()
        {
            var clone = (EnemyParams) MemberwiseClone();

            // MemberwiseClone shares every list and reference with the source, so only Attributes
            // is rebuilt, with new entries. Tags, HitFrames, DropItems and AnimationParams stay
            // shared between the copy and the source. A null Attributes list makes this line
            // throw.
            clone.Attributes = Attributes.Select(i => new EnemyAttribute { Id = i.Id, Value = i.Value }).ToList();

            return clone;
        }
    }
}
