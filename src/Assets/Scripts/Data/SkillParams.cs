/*
 * Holds a skill's per-level tables and resolves one attribute's value at a given level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class SkillParams
    {
        public string Name;

        [HideInInspector]
        public string Id;

        public List<HeroId> HeroIds;

        public List<SkillLevelMax> MaxProfessionLevel;

        public List<int> SkillPoints;

        public List<SkillAttribute> Attributes;

        public List<int> Energy;

        public bool Passive;

        public List<int> Pentagram;

        /// <summary>
        /// Single throws unless exactly one attribute has this id; level indexes Values directly,
        /// so it must be below Values.Count.
        /// </summary>
        public int GetAttribute(SkillAttributeId id, int level)
        {
            SkillAttribute skillAttribute = this.Attributes.Single((SkillAttribute i) => i.Id == id);
            return skillAttribute.Values[level];
        }
    }
}
