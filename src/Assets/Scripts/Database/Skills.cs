/*
 * At Start, registers each SkillParamsContainer under this object in a static lookup keyed by its
 * object name. A skill is then fetched either by id, which throws if the id is unknown, or by its
 * pentagram sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Data;

namespace Assets.Scripts.Database
{
    public class Skills : Script
    {
        private static readonly Dictionary<string, SkillParams> Dict = new Dictionary<string, SkillParams>();

        public void Start()
        {
            foreach (var container in GetComponentsInChildren<SkillParamsContainer>())
            {
                container.Params.Id = container.name;
                Dict.Add(container.Params.Id, container.Params);
            }
        }

        public static SkillParams Get(string id)
        {
            if (!Dict.ContainsKey(id))
            {
                throw new Exception("Not found: " + id);
            }

            return Dict[id];
        }

        /// <summary>
        /// Returns a non-passive skill whose pentagram holds the same values in the same order, or
        /// null if none matches; with several matches, dictionary enumeration order decides which
        /// one is returned.
        /// </summary>
        public static SkillParams Get(List<int> pentagram)
        {
            return Dict.Values.FirstOrDefault(i => !i.Passive && i.Pentagram.SequenceEqual(pentagram));
        }
    }
}
