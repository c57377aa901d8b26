/*
 * Pairs a profession with a skill's maximum level.
 */
using System;
using Assets.Scripts.Enums;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class SkillLevelMax
    {
        public int LevelMax;

        public ProfessionId Profession;
    }
}
