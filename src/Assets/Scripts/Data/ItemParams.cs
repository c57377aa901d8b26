using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Data
{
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

        public int Mod;

        public Texture Icon;

        public string Path;

        public ItemType Type;

        public int Price;

        public List<ItemTag> Tags;

        public List<ItemAttribute> Attributes;

        private Dictionary<AttributeId, int> _attributes;

        public int GetAttribute(AttributeId id)
        {
            if (this._attributes == null)
            {
                this._attributes = Enumerable.ToDictionary(this.Attributes, (ItemAttribute i) => i.Id, (ItemAttribute i) => i.Value);
            }
            int num = this._attributes.ContainsKey(id) ? this._attributes[id] : 0;
            List<AttributeId> list = new List<AttributeId>();
            list.Add(AttributeId.DamageMin);
            list.Add(AttributeId.DamageMax);
            list.Add(AttributeId.Protection);
            list.Add(AttributeId.ShieldBlock);
            List<AttributeId> list2 = list;
            if (this.Mod != 0 && list2.Contains(id))
            {
                float num2 = 0f;
                if (this.Mod == -2)
                {
                    num2 = -0.35f;
                }
                if (this.Mod == -1)
                {
                    num2 = -0.2f;
                }
                if (this.Mod == 1)
                {
                    num2 = 0.2f;
                }
                if (this.Mod == 2)
                {
                    num2 = 0.35f;
                }
                num = (int)Math.Round((double)((float)num * (1f + num2)));
            }

            return num;
        }

        public string GetDescription()
        {
            List<string> list = new List<string>();
            foreach (ItemAttribute current in this.Attributes)
            {
                if (current.Id == AttributeId.DamageMin && this.Type == ItemType.Weapon)
                {
                    this.CompareDamage(ref list);
                }
                else
                {
                    if (current.Id == AttributeId.Protection && (this.Type == ItemType.Armor || this.Type == ItemType.Helmet))
                    {
                        this.CompareAttribute(ref list, current.Id);
                    }
                    else
                    {
                        if (current.Id == AttributeId.ShieldBlock && this.Type == ItemType.Shield)
                        {
                            this.CompareAttribute(ref list, current.Id);
                        }
                        else
                        {
                            if (current.Id == AttributeId.Range && this.Type == ItemType.Weapon)
                            {
                                this.CompareAttribute(ref list, current.Id);
                            }
                            else
                            {
                                string item;
                                HeroCharacteristics heroCharacteristics = Calculator.GetHeroСharacteristics();
                                switch (current.Id)
                                {
                                    case AttributeId.DamageMax:
                                        continue;
                                    case AttributeId.IncConstitution:
                                    case AttributeId.IncConcentration:
                                    case AttributeId.IncStrength:
                                    case AttributeId.IncDexterity:
                                    case AttributeId.RestoreHealth:
                                    case AttributeId.RestoreEnergy:
                                        item = ((current.Value <= 0) ? "%{0}%: {1}" : "%{0}%: +{1}");
                                        break;
                                    case AttributeId.IncRange:
                                    case AttributeId.IncExp:
                                    case AttributeId.Sharp:
                                    case AttributeId.Blunt:
                                        item = ((current.Value <= 0) ? "%{0}%: {1}%" : "%{0}%: +{1}%");
                                        break;
                                    case AttributeId.Vampiric:
                                        item = "%{0}%: {1}%";
                                        break;
                                    case AttributeId.ReqConstitution:
                                        item = ((heroCharacteristics.Constitution < (ProtectedValue)current.Value) ? "%{0}%: [red]{1}[-]" : "%{0}%: {1}");
                                        break;
                                    case AttributeId.ReqConcentration:
                                        item = ((heroCharacteristics.Concentration < (ProtectedValue)current.Value) ? "%{0}%: [red]{1}[-]" : "%{0}%: {1}");
                                        break;
                                    case AttributeId.ReqStrength:
                                        item = ((heroCharacteristics.Strength < (ProtectedValue)current.Value) ? "%{0}%: [red]{1}[-]" : "%{0}%: {1}");
                                        break;
                                    case AttributeId.ReqDexterity:
                                        item = ((heroCharacteristics.Dexterity < (ProtectedValue)current.Value) ? "%{0}%: [red]{1}[-]" : "%{0}%: {1}");
                                        break;
                                    case AttributeId.ReqIntelligence:
                                        item = ((heroCharacteristics.Intelligence < (ProtectedValue)current.Value) ? "%{0}%: [red]{1}[-]" : "%{0}%: {1}");
                                        break;
                                    case AttributeId.GemPrice:
                                        continue;
                                    default:
                                        item = "%{0}%: {1}";
                                        break;
                                }
                                list.Add(string.Format(item, current.Id, current.Value));
                            }
                        }
                    }
                }
            }
            switch (this.Type)
            {
                case ItemType.Weapon:
                    list.Add(this.Tags.Contains(ItemTag.Weapon1H) ? "%OneHanded%" : "%TwoHanded%");
                    if (this.Mod != 0)
                    {
                        list.Add(string.Format("%WeaponMod{0}%", this.Mod));
                    }
                    break;
                case ItemType.Armor:
                    list.Add(this.Tags.Contains(ItemTag.Heavy) ? "%HeavyArmor%" : "%LightArmor%");
                    if (this.Mod != 0)
                    {
                        list.Add(string.Format("%ArmorMod{0}%", this.Mod));
                    }
                    break;
                case ItemType.Shield:
                case ItemType.Helmet:
                    if (this.Mod != 0)
                    {
                        list.Add(string.Format("%ArmorMod{0}%", this.Mod));
                    }
                    break;
            }
            return string.Join("\n", list.ToArray());
        }

        public object Clone()
        {
            return base.MemberwiseClone();
        }

        private void CompareAttribute(ref List<string> attributes, AttributeId attributeId)
        {
            ItemParams itemParams = Enumerable.Select<MemoItem, ItemParams>(Profile.Instance.Equipped, (MemoItem i) => Database.Items.Get(i)).SingleOrDefault((ItemParams i) => i.Type == this.Type);
            int num = (itemParams == null) ? 0 : itemParams.GetAttribute(attributeId);
            int attribute = this.GetAttribute(attributeId);
            string arg = num == attribute ? "white" : ((num > attribute) ? "red" : "green");
            attributes.Add(string.Format("%{0}%: [{1}]{2}[-]", attributeId, arg, attribute));
        }

        private void CompareDamage(ref List<string> attributes)
        {
            ItemParams itemParams = Enumerable.Select<MemoItem, ItemParams>(Profile.Instance.Equipped, (MemoItem i) => Database.Items.Get(i)).SingleOrDefault((ItemParams i) => i.Type == this.Type);
            int num = (itemParams == null) ? 0 : itemParams.GetAttribute(AttributeId.DamageMin);
            int num2 = (itemParams == null) ? 0 : itemParams.GetAttribute(AttributeId.DamageMax);
            int num3 = num + num2;
            int attribute = this.GetAttribute(AttributeId.DamageMin);
            int attribute2 = this.GetAttribute(AttributeId.DamageMax);
            int num4 = attribute + attribute2;
            string arg = num3 == num4 ? "white" : ((num3 > num4) ? "red" : "green");
            attributes.Add(string.Format("%Damage%: [{0}]{1}-{2}[-]", arg, attribute, attribute2));
        }
    }
}
