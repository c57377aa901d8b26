/*
 * Shop stock entry: an item container, a mod value and a count.
 */
using System;
using Assets.Scripts.Behaviour;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class ShopItem
    {
        public ItemParamsContainer Item;

        public int Mod;

        public int Count;
    }
}
