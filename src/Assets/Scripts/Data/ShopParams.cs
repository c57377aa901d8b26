/*
 * Shop variant of LocationBase with a description, base stock, a gem-shop flag and an
 * inspector-hidden Items list.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class ShopParams : LocationBase
    {
        public string Description;

        public List<ShopItem> BaseItems;

        public bool GemShop;

        [HideInInspector]
        public List<MemoItem> Items;
    }
}
