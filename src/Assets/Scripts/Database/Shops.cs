/*
 * At Start, registers the shop settings of every ShopButton under the main camera, inactive ones
 * included, in a static id lookup. Before adding each shop, it resets the shop's Items from
 * BaseItems as MemoItems named after the item objects.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Database
{
    public class Shops : Script
    {
        private static readonly Dictionary<string, ShopParams> Dict = new Dictionary<string, ShopParams>();

        public void Start()
        {
            foreach (var shopParams in Camera.main.GetComponentsInChildren<ShopButton>(true).Select(i => i.ShopParams))
            {
                shopParams.Items = shopParams.BaseItems.Select(i => new MemoItem(i.Item.name, i.Mod, i.Count)).ToList();
                Dict.Add(shopParams.Id, shopParams);
            }
        }

        /// <summary>
        /// An unknown id throws KeyNotFoundException from the dictionary.
        /// </summary>
        public static ShopParams Get(string id)
        {
            return Dict[id];
        }
    }
}
