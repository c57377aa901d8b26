/*
 * Carries one hit's attacker, target, hit type, outcome flags and damage as plain public fields,
 * with no logic.
 */
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Enums;

namespace Assets.Scripts.Data
{
    public class HitParams
    {
        public Unit Attacker;

        public Unit Target;

        public HitType HitType;

        public bool Miss;

        public bool Evade;

        public bool Critical;

        public bool Block;

        public bool Stun;

        public bool Freeze;

        public bool Poison;

        public int Damage;
    }
}
