/*
 * Shows the hero's equipped items in their slots. Initialize keeps the caller's item list itself,
 * so later changes to it appear on the next Refresh. Refresh sorts the items into single slots and
 * multi-slot ring and potion rows, using the item database to learn each type. RefreshEquipment
 * rebuilds one slot, and RefreshSlots spreads items across a row by count.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Database;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
    public class Equipment : ItemContainer
    {
        public Transform Helmet;
        public Transform Armor;
        public Transform Weapon;
        public Transform Shield;
        public Transform[] Rings;
        public Transform[] Potions;

        public UIBasicSprite HelmetShadow;
        public UIBasicSprite ArmorShadow;
        public UIBasicSprite WeaponShadow;
        public UIBasicSprite ShieldShadow;
        public UIBasicSprite[] RingShadows;
        public UIBasicSprite[] PotionShadows;

        public void Initialize(ref List<MemoItem> items)
        {
            Items = items;
        }

        public override void Refresh()
        {
            // If several items share a single-slot type, the last one in the list is shown.
            var helmet = Items.LastOrDefault(i => Database.Items.Get(i.Id).Type == ItemType.Helmet);
            var armor = Items.LastOrDefault(i => Database.Items.Get(i.Id).Type == ItemType.Armor);
            var weapon = Items.LastOrDefault(i => Database.Items.Get(i.Id).Type == ItemType.Weapon);
            var shield = Items.LastOrDefault(i => Database.Items.Get(i.Id).Type == ItemType.Shield);
            var rings = Items.Where(i => Database.Items.Get(i.Id).Type == ItemType.Ring).ToList();
            var potions = Items.Where(i => Database.Items.Get(i.Id).Type == ItemType.Potion).ToList();

            RefreshEquipment(helmet, Helmet, HelmetShadow);
            RefreshEquipment(armor, Armor, ArmorShadow);
            RefreshEquipment(weapon, Weapon, WeaponShadow);
            RefreshEquipment(shield, Shield, ShieldShadow);
            RefreshSlots(rings, Rings, RingShadows);
            RefreshSlots(potions, Potions, PotionShadows);

            // show weapon2h shield
            if (weapon != null && Database.Items.Get(weapon.Id).Tags.Contains(ItemTag.Weapon2H))
            {
                RefreshEquipment(weapon, Shield, ShieldShadow);
            }
        }

        private static void RefreshEquipment(MemoItem item, Transform parent, UIBasicSprite shadow)
        {
            // The slot is always emptied first, so passing null simply clears it.
            parent.Clear();

            if (item != null)
            {
                var bagItemButton = PrefabsHelper
                    .Instantiate("BagItem", parent)
                    .GetComponentsInChildren<BagItemButton>(true)[0];

                var parameters = Database.Items.Get(item);
                var displaySize = Bag.GetDisplaySize(parameters);

                bagItemButton.Item = item;
                bagItemButton.Icon.mainTexture = parameters.Icon;
                // The icon is scaled by the bag display size, e.g. 0.5 with a 128x64 icon gives
                // 64x32.
                bagItemButton.Icon.SetDimensions(
                    displaySize * parameters.Icon.width,
                    displaySize * parameters.Icon.height
                );
                bagItemButton.transform.parent.localPosition = Vector2.zero;
            }

            // The placeholder shadow shows only while the slot is empty.
            shadow.enabled = item == null;
        }

        /// <summary>
        /// Every slot is cleared first, and then each item fills one slot per unit of its count,
        /// e.g. a potion with Count 3 takes three slots. The slot lists need room for the summed
        /// counts, and shadows must be at least as long as transforms, or the indexing throws.
        /// </summary>
        private static void RefreshSlots(
            IEnumerable<MemoItem> items, IList<Transform> transforms, IList<UIBasicSprite> shadows)
        {
            for (var i = 0; i < transforms.Count(); i++)
            {
                RefreshEquipment(null, transforms[i], shadows[i]);
            }
            var slot = 0;
            foreach (var item in items)
            {
                for (var k = 0; k < item.Count; k++)
                {
                    RefreshEquipment(item, transforms[slot], shadows[slot]);
                    slot++;
                }
            }
        }
    }
}
