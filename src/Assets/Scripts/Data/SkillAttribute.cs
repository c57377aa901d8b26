/*
 * Holds one skill attribute's values, which SkillParams.GetAttribute indexes by skill level.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Enums;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class SkillAttribute
    {
        public SkillAttributeId Id;

        public List<int> Values;
    }
}
