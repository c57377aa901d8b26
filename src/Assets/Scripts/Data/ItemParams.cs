/*
 * Describes an item: its inspector-set data, a list of attribute id/value pairs and a Mod level.
 * It turns that data into numbers and tooltip text. GetAttribute resolves one attribute through a
 * lookup built on first use and applies the Mod percentage to damage, protection and shield block.
 * GetDescription walks the attribute list in order and emits one text line per attribute. Selected
 * stats go through CompareAttribute or CompareDamage, which color the value against the same-type
 * item in Profile.Instance.Equipped. Type-specific lines follow, and all lines are joined with
 * newlines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// One id/value pair in an item's attribute list; the value is stored without the Mod
    /// adjustment.
    /// </summary>
    [Serializable]
    public class ItemAttribute
    {
        public AttributeId Id;

        public int Value;
    }

    [Serializable]
    public class ItemParams : ICloneable
    {
        [HideInInspector]
        public string Id;

        public string Name;

        /// <summary>
        /// GetAttribute recognizes −2, −1, 1 and 2; any other non-zero value leaves modifiable
        /// stats unchanged but still adds a mod line in GetDescription.
        /// </summary>
        public int Mod;

        public Texture Icon;

        public string Path;

        public ItemType Type;

        public int Price;

        public List<ItemTag> Tags;

        public List<ItemAttribute> Attributes;

        /// <summary>
        /// Built from Attributes on the first GetAttribute call and kept afterwards, so later edits
        /// to Attributes are not seen by it.
        /// </summary>
        private Dictionary<AttributeId, int> _attributes;

        public int GetAttribute(AttributeId id)
        {
            // ToDictionary throws if Attributes lists the same id twice.
            if (this._attributes == null)
            {
                this._attributes = Enumerable.ToDictionary(this.Attributes, (ItemAttribute i) => i.Id, (ItemAttribute i) => i.Value);
            }
            // An id absent from the item reads as 0.
            int value = this._attributes.ContainsKey(id) ? this._attributes[id] : 0;
            List<AttributeId> modifiable = new List<AttributeId>();
            modifiable.Add(AttributeId.DamageMin);
            modifiable.Add(AttributeId.DamageMax);
            modifiable.Add(AttributeId.Protection);
            modifiable.Add(AttributeId.ShieldBlock);
            // Only damage, protection and shield block scale with Mod; e.g. DamageMin 17 with Mod
            // 1 is 17 × 1.2 = 20.4, rounded to 20.
            if (this.Mod != 0 && modifiable.Contains(id))
            {
                float modBonus = 0f;
                if (this.Mod == -2)
                {
                    modBonus = -0.35f;
                }
                if (this.Mod == -1)
                {
                    modBonus = -0.2f;
                }
                if (this.Mod == 1)
                {
                    modBonus = 0.2f;
                }
                if (this.Mod == 2)
                {
                    modBonus = 0.35f;
                }
                value = (int)Math.Round(value * (1f + modBonus));
            }

            return value;
        }

        /// <summary>
        /// Builds tooltip text: one line per attribute in list order, then type lines, joined with
        /// \n; attribute names are emitted as %Name% tokens.
        /// </summary>
        public string GetDescription()
        {
            List<string> lines = new List<string>();
            foreach (ItemAttribute attribute in this.Attributes)
            {
                // The weapon's DamageMin entry produces the whole min–max damage line, which is
                // why DamageMax is skipped below.
                if (attribute.Id == AttributeId.DamageMin && this.Type == ItemType.Weapon)
                {
                    this.CompareDamage(ref lines);
                }
                else
                {
                    if (attribute.Id == AttributeId.Protection && (this.Type == ItemType.Armor || this.Type == ItemType.Helmet))
                    {
                        this.CompareAttribute(ref lines, attribute.Id);
                    }
                    else
                    {
                        if (attribute.Id == AttributeId.ShieldBlock && this.Type == ItemType.Shield)
                        {
                            this.CompareAttribute(ref lines, attribute.Id);
                        }
                        else
                        {
                            if (attribute.Id == AttributeId.Range && this.Type == ItemType.Weapon)
                            {
                                this.CompareAttribute(ref lines, attribute.Id);
                            }
                            else
                            {
                                // These lines print the raw stored Value, without the Mod
                                // adjustment that the compared lines get.
                                string format;
                                HeroCharacteristics heroCharacteristics = Calculator.GetHeroCharacteristics();
                                switch (attribute.Id)
                                {
                                    // A continue inside the switch moves on to the next attribute,
                                    // so DamageMax and GemPrice produce no line for any item type.
                                    case AttributeId.DamageMax:
                                        continue;
                                    case AttributeId.IncConstitution:
                                    case AttributeId.IncConcentration:
                                    case AttributeId.IncStrength:
                                    case AttributeId.IncDexterity:
                                    case AttributeId.RestoreHealth:
                                    case AttributeId.RestoreEnergy:
                                        // Positive values get a leading +; zero and negative
                                        // values print as they are.
                                        format = ((attribute.Value <= 0) ? "%{0}%: {1}" : "%{0}%: +{1}");
                                        break;
                                    case AttributeId.IncRange:
                                    case AttributeId.IncExp:
                                    case AttributeId.Sharp:
                                    case AttributeId.Blunt:
                                        format = ((attribute.Value <= 0) ? "%{0}%: {1}%" : "%{0}%: +{1}%");
                                        break;
                                    case AttributeId.Vampiric:
                                        format = "%{0}%: {1}%";
                                        break;
                                    // Requirement lines turn red when the hero's matching
                                    // characteristic is below the required value, e.g. Strength 8
                                    // against ReqStrength 10.
                                    case AttributeId.ReqConstitution:
                                        format = ((heroCharacteristics.Constitution < attribute.Value) ? "%{0}%: [red]{1}[-]" : "%{0}%: {1}");
                                        break;
                                    case AttributeId.ReqConcentration:
                                        format = ((heroCharacteristics.Concentration < attribute.Value) ? "%{0}%: [red]{1}[-]" : "%{0}%: {1}");
                                        break;
                                    case AttributeId.ReqStrength:
                                        format = ((heroCharacteristics.Strength < attribute.Value) ? "%{0}%: [red]{1}[-]" : "%{0}%: {1}");
                                        break;
                                    case AttributeId.ReqDexterity:
                                        format = ((heroCharacteristics.Dexterity < attribute.Value) ? "%{0}%: [red]{1}[-]" : "%{0}%: {1}");
                                        break;
                                    case AttributeId.ReqIntelligence:
                                        format = ((heroCharacteristics.Intelligence < attribute.Value) ? "%{0}%: [red]{1}[-]" : "%{0}%: {1}");
                                        break;
                                    case AttributeId.GemPrice:
                                        continue;
                                    default:
                                        format = "%{0}%: {1}";
                                        break;
                                }
                                lines.Add(string.Format(format, attribute.Id, attribute.Value));
                            }
                        }
                    }
                }
            }
            // Weapons add one- or two-handed (by the Weapon1H tag) and armor adds heavy or light
            // (by the Heavy tag). A non-zero Mod adds e.g. %WeaponMod-1% for weapons or
            // %ArmorMod2% for armor, shields and helmets.
            switch (this.Type)
            {
                case ItemType.Weapon:
                    lines.Add(this.Tags.Contains(ItemTag.Weapon1H) ? "%OneHanded%" : "%TwoHanded%");
                    if (this.Mod != 0)
                    {
                        lines.Add(string.Format("%WeaponMod{0}%", this.Mod));
                    }
                    break;
                case ItemType.Armor:
                    lines.Add(this.Tags.Contains(ItemTag.Heavy) ? "%HeavyArmor%" : "%LightArmor%");
                    if (this.Mod != 0)
                    {
                        lines.Add(string.Format("%ArmorMod{0}%", this.Mod));
                    }
                    break;
                case ItemType.Shield:
                case ItemType.Helmet:
                    if (this.Mod != 0)
                    {
                        lines.Add(string.Format("%ArmorMod{0}%", this.Mod));
                    }
                    break;
            }
            // With no lines the result is an empty string.
            return string.Join("\n", lines.ToArray());
        }

        /// <summary>
        /// MemberwiseClone is shallow: the copy shares Tags, Attributes and any lookup already
        /// built, while Mod and the other value fields are copied.
        /// </summary>
        public object Clone()
        {
            return base.MemberwiseClone();
        }

        /// <summary>
        /// Colors this item's Mod-adjusted value against the same-type equipped item: white if
        /// equal, red if the equipped one is higher, green if this one is higher.
        /// </summary>
        private void CompareAttribute(ref List<string> lines, AttributeId attributeId)
        {
            // SingleOrDefault throws if more than one equipped item has this Type; with none, the
            // baseline is 0, so any positive value shows green.
            ItemParams equipped = Enumerable.Select<MemoItem, ItemParams>(Profile.Instance.Equipped, (MemoItem i) => Database.Items.Get(i)).SingleOrDefault((ItemParams i) => i.Type == this.Type);
            int equippedValue = (equipped == null) ? 0 : equipped.GetAttribute(attributeId);
            int value = this.GetAttribute(attributeId);
            string color = equippedValue == value ? "white" : ((equippedValue > value) ? "red" : "green");
            lines.Add(string.Format("%{0}%: [{1}]{2}[-]", attributeId, color, value));
        }

        /// <summary>
        /// Compares min + max sums rather than each bound; e.g. equipped 5–9 (sum 14) against 4–11
        /// (sum 15) shows this item's 4-11 in green.
        /// </summary>
        private void CompareDamage(ref List<string> lines)
        {
            ItemParams equipped = Enumerable.Select<MemoItem, ItemParams>(Profile.Instance.Equipped, (MemoItem i) => Database.Items.Get(i)).SingleOrDefault((ItemParams i) => i.Type == this.Type);
            int equippedMin = (equipped == null) ? 0 : equipped.GetAttribute(AttributeId.DamageMin);
            int equippedMax = (equipped == null) ? 0 : equipped.GetAttribute(AttributeId.DamageMax);
            int equippedSum = equippedMin + equippedMax;
            int min = this.GetAttribute(AttributeId.DamageMin);
            int max = this.GetAttribute(AttributeId.DamageMax);
            int sum = min + max;
            string color = equippedSum == sum ? "white" : ((equippedSum > sum) ? "red" : "green");
            lines.Add(string.Format("%Damage%: [{0}]{1}-{2}[-]", color, min, max));
        }
    }
}
