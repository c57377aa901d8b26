/*
 * At Start, builds a static id-to-item lookup from every ItemParamsContainer under this object.
 * Each item is keyed by its object name; "Auto" names and paths are filled in, and missing icons
 * are loaded from Resources. Lookups return the shared stored entry, or a copy carrying the mod
 * value when mod is non-zero.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Database
{
    public class Items : Script
    {
        /// <summary>
        /// Because the field is static, entries outlive this component. A second Start run, or two
        /// containers with the same name, makes Dict.Add throw.
        /// </summary>
        private static readonly Dictionary<string, ItemParams> Dict = new Dictionary<string, ItemParams>();

        public void Start()
        {
            foreach (var container in GetComponentsInChildren<ItemParamsContainer>())
            {
                var itemParams = container.ItemParams;

                itemParams.Id = container.name;

                var path = container.ResolvePath();

                if (itemParams.Name == "Auto")
                {
                    itemParams.Name = Localization.Get(string.Format("%Items.{0}%", itemParams.Id));
                }

                if (itemParams.Path == "Auto")
                {
                    itemParams.Path = string.Format("Animation/Items/{0}/", path);
                }

                if (itemParams.Icon == null)
                {
                    itemParams.Icon = Resources.Load<Texture>("ItemIcons/" + path);
                }

                Dict.Add(itemParams.Id, itemParams);
            }
        }

        public static ItemParams Get(string id)
        {
            if (!Dict.ContainsKey(id))
            {
                throw new Exception("Not found: " + id);
            }

            return Dict[id];
        }

        public static ItemParams Get(MemoItem memoItem)
        {
            return Get(memoItem.Id, memoItem.Mod.Int);
        }

        /// <summary>
        /// Mod 0 returns the stored object itself, so editing the result edits the database. Any
        /// other mod returns a clone with Mod set and leaves the stored entry unchanged.
        /// </summary>
        public static ItemParams Get(string id, int mod)
        {
            if (mod == 0)
            {
                return Get(id);
            }

            var itemParams = (ItemParams) Get(id).Clone();

            itemParams.Mod = mod;

            return itemParams;
        }
    }
}
