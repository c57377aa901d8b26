/*
 * Loads human animation parameter sets from child AnimationParamsContainer components into two
 * static tables: one for containers whose name contains "Dummy", one for the rest. Entries are
 * looked up by item tags. Only Awake fills the tables, so it must run before Get, GetDummy or
 * GetAllActions.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Database
{
    public class HumanAnimations : SingleScript<HumanAnimations>
    {
        /// <summary>
        /// Keys are List&lt;ItemTag&gt; instances compared by reference, so entries are found by
        /// scanning with Single, not by key lookup.
        /// </summary>
        private static readonly Dictionary<List<ItemTag>, AnimationParamsCommon> Dict = new Dictionary<List<ItemTag>, AnimationParamsCommon>();

        private static readonly Dictionary<List<ItemTag>, AnimationParamsCommon> DictDummy = new Dictionary<List<ItemTag>, AnimationParamsCommon>();

        public void Awake()
        {
            AnimationParamsContainer[] componentsInChildren = base.GetComponentsInChildren<AnimationParamsContainer>();
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                AnimationParamsContainer animationParamsContainer = componentsInChildren[i];
                if (animationParamsContainer.name.Contains("Dummy"))
                {
                    HumanAnimations.DictDummy.Add(animationParamsContainer.Tags, animationParamsContainer.Params);
                }
                else
                {
                    HumanAnimations.Dict.Add(animationParamsContainer.Tags, animationParamsContainer.Params);
                }
            }
        }

        /// <summary>
        /// Picks the single entry whose key contains every requested tag; null tags select the
        /// entry with an empty key. Single throws when no entry or more than one entry matches, and
        /// an empty non-null list matches every entry.
        /// </summary>
        public static AnimationParamsCommon Get(List<ItemTag> tags)
        {
            return (tags != null) ? Dict.Single((KeyValuePair<List<ItemTag>, AnimationParamsCommon> i) => tags.All((ItemTag t) => i.Key.Contains(t))).Value : Dict.Single((KeyValuePair<List<ItemTag>, AnimationParamsCommon> i) => i.Key.Count == 0).Value;
        }

        public static AnimationParamsCommon GetDummy(List<ItemTag> tags)
        {
            return (tags != null) ? DictDummy.Single((KeyValuePair<List<ItemTag>, AnimationParamsCommon> i) => tags.All((ItemTag t) => i.Key.Contains(t))).Value : DictDummy.Single((KeyValuePair<List<ItemTag>, AnimationParamsCommon> i) => i.Key.Count == 0).Value;
        }

        public static List<string> GetAllActions()
        {
            List<string> actions = new List<string>();
            foreach (AnimationParamsCommon animationParams in Dict.Values.Union(DictDummy.Values))
            {
                actions.Add(animationParams.StandAction);
                actions.Add(animationParams.MoveAction);
                actions.Add(animationParams.AttackAction);
                actions.Add(animationParams.AttackHitAction);
                actions.Add(animationParams.DeathAction);
            }
            // Unset actions are dropped; duplicate action names stay in the list.
            actions.RemoveAll((string i) => string.IsNullOrEmpty(i));
            return actions;
        }
    }
}
