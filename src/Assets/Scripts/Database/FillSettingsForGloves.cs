/*
 * Copies the inspector-set Fill list into a static table keyed by each entry's Action and serves
 * lookups from it.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.Data;

namespace Assets.Scripts.Database
{
    public class FillSettingsForGloves : Script
    {
        public List<AnimationFill> Fill;

        private static readonly Dictionary<string, AnimationFill> Dict = new Dictionary<string, AnimationFill>();

        public void Start()
        {
            foreach (AnimationFill fill in this.Fill)
            {
                // Dictionary.Add throws if two entries share an Action.
                FillSettingsForGloves.Dict.Add(fill.Action, fill);
            }
        }

        public static AnimationFill Get(string key)
        {
            // A missing key throws with a message naming it, rather than returning null.
            if (!FillSettingsForGloves.Dict.ContainsKey(key))
            {
                throw new Exception(string.Format("Please specify fill settings for gloves: {0}", key));
            }
            return FillSettingsForGloves.Dict[key];
        }
    }
}
