/*
 * Defines two serializable settings records: death settings with a minimum delay and an
 * alpha-tween flag, and common animation settings holding a path, action names, swing options and
 * the death record.
 */
using System;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class AnimationDeathParams
    {
        public float DelayMin;

        public bool TweenAlpha;
    }

    [Serializable]
    public class AnimationParamsCommon
    {
        public string Path;

        public string StandAction;

        public string MoveAction;

        public string AttackAction;

        public string AttackHitAction;

        public string AttackBallAction;

        public string DeathAction;

        public bool CustomSwing;

        public SwingParams Swing;

        public AnimationDeathParams Death;
    }
}
