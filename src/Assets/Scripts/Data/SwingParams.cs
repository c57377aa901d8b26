/*
 * Holds a path, an action name and a speed-up factor.
 */
using System;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class SwingParams
    {
        public string Path;

        public string Action;

        public float SpeedUp;
    }
}
