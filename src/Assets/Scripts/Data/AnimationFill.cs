/*
 * Serializable pair of a string action and a float amount.
 */
using System;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class AnimationFill
    {
        public string Action;

        public float Amount;
    }
}
