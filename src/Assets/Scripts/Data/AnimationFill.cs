using System;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// How much of the front glove is shown in an action
    /// </summary>
    [Serializable]
    public class AnimationFill
    {
        public string Action;

        public float Amount;
    }
}
