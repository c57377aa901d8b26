/*
 * Holds a hero's stat values as ProtectedValue fields, plus per-attribute values keyed by
 * AttributeId; the class has no logic of its own.
 */
using System.Collections.Generic;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Enums;

namespace Assets.Scripts.Data
{
    public class HeroParams
    {
        public ProtectedValue HealthMax;

        public ProtectedValue EnergyMax;

        public ProtectedValue Accuracy;

        public ProtectedValue Evasion;

        public ProtectedValue CriticalPower;

        public ProtectedValue CriticalChance;

        public ProtectedValue CriticalExpert;

        public ProtectedValue BlockChance;

        public Dictionary<AttributeId, ProtectedValue> Attributes;
    }
}
