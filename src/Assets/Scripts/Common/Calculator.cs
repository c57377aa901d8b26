/*
 * Derives the hero's battle figures from the saved profile. GetHeroCharacteristics adds the
 * equipped items' characteristic bonuses to the profile's base values. GetHeroParams combines
 * those with per-attribute item sums and passive skill bonuses to get damage, protection, health
 * and the hit, evasion, critical and block figures. Every call rereads Profile.Instance, so
 * results follow the current equipment and skills with no cached state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Database;
using Assets.Scripts.Enums;

namespace Assets.Scripts.Common
{
	public static class Calculator
	{
		#region Public Methods and Operators

		public static HeroParams GetHeroParams()
		{
			var characteristics = GetHeroCharacteristics();
			var items = GetEquippedItems();
			// SingleOrDefault throws when two weapons are equipped. With none, the tags are empty,
			// so damage uses the melee skill and Strength.
			var weapon = items.SingleOrDefault(i => i.Type == ItemType.Weapon);
			var tags = weapon == null ? new List<ItemTag>() : weapon.Tags;
			var attributes = new Dictionary<AttributeId, int>();

			// Every AttributeId gets a key, 0 when no item has it, so the indexing below never
			// misses.
			foreach (AttributeId id in Enum.GetValues(typeof(AttributeId)))
			{
				attributes.Add(id, items.Sum(i => i.GetAttribute(id)));
			}

			var ranged = tags.Contains(ItemTag.Bow) || tags.Contains(ItemTag.Crossbow);
			var magic = tags.Contains(ItemTag.Wand);

			// Damage
			float damage = 100 + (ranged ? GetSkillAttribute(SkillAttributeId.IncArchery) : GetSkillAttribute(SkillAttributeId.IncMelee));

			if (tags.Contains(ItemTag.Weapon1H))
			{
				damage += GetSkillAttribute(SkillAttributeId.IncMelee1H);
			}

			if (tags.Contains(ItemTag.Weapon2H) && !ranged)
			{
				damage += GetSkillAttribute(SkillAttributeId.IncMelee2H);
			}

			if (tags.Contains(ItemTag.Dagger))
			{
				damage += GetSkillAttribute(SkillAttributeId.IncDaggerDamage);
			}

			// Example: IncMelee 10 alone gives 110, and Strength 25 scales it by 1 + 25/50 = 1.5
			// to 1.65. DamageMin 4 then becomes 6 and DamageMax 7 becomes 11 after truncation.
			damage = damage / 100 * (1 + (ranged ? characteristics.Dexterity : magic ? characteristics.Intelligence : characteristics.Strength).Float / 50);
			attributes[AttributeId.DamageMin] = Math.Max(1, (int) (attributes[AttributeId.DamageMin] * damage));
			// Minimum damage is at least 1 and maximum never falls below minimum.
			attributes[AttributeId.DamageMax] = Math.Max(attributes[AttributeId.DamageMin], (int) (attributes[AttributeId.DamageMax] * damage));

			// Protection
			var armor = items.SingleOrDefault(i => i.Type == ItemType.Armor);
			var protection = (float) attributes[AttributeId.Protection];

			if (armor != null && armor.Tags.Contains(ItemTag.Heavy))
			{
				// Armor skills add a share of the armor's own protection: 20 with IncHeavyArmor 15
				// adds 3, before IncDefense scales the total.
				protection += armor.GetAttribute(AttributeId.Protection) * GetSkillAttribute(SkillAttributeId.IncHeavyArmor) / 100f;
			}

			if (armor != null && armor.Tags.Contains(ItemTag.Light))
			{
				protection += armor.GetAttribute(AttributeId.Protection) * GetSkillAttribute(SkillAttributeId.IncLightArmor) / 100f;
			}

			// Truncated after scaling: protection 30 with IncDefense 10 gives 33.
			attributes[AttributeId.Protection] = (int) (protection * (1 + GetSkillAttribute(SkillAttributeId.IncDefense) / 100f));
			attributes[AttributeId.ShieldBlock] = (int) (attributes[AttributeId.ShieldBlock] * (1 + GetSkillAttribute(SkillAttributeId.IncShieldBlock) / 100f));
			attributes[AttributeId.Range] += attributes[AttributeId.IncRange] + (ranged ? GetSkillAttribute(SkillAttributeId.IncArcheryRange) : 0);

			// Constitution 12 with IncHealth 25 gives HealthMax (int)(120 × 1.25) = 150. Accuracy
			// halves Dexterity in integers (15 gives 7) and is capped at 100, while Evasion halves
			// it as a float (7.5).
			return new HeroParams
			{
				HealthMax = (int) (10 * characteristics.Constitution.Int * (1 + GetSkillAttribute(SkillAttributeId.IncHealth) / 100f)),
				EnergyMax = 10 * characteristics.Concentration.Int,
				Accuracy = Math.Min(100, 80 + characteristics.Dexterity.Int / 2 + GetSkillAttribute(ranged ? SkillAttributeId.IncArcheryAccuracy : SkillAttributeId.IncMeleeAccuracy)),
				Evasion = characteristics.Dexterity.Float / 2 + GetSkillAttribute(SkillAttributeId.IncEvasion),
				CriticalPower = 100 + GetSkillAttribute(SkillAttributeId.IncCriticalPower),
				CriticalChance = 5 + characteristics.Dexterity.Float / 5 + GetSkillAttribute(SkillAttributeId.IncCriticalChance),
				CriticalExpert = GetSkillAttribute(SkillAttributeId.IncCriticalExpert),
				BlockChance = attributes[AttributeId.ShieldChance] + GetSkillAttribute(SkillAttributeId.IncShieldChance),
				Attributes = attributes.ToDictionary(i => i.Key, i => (ProtectedValue) i.Value)
			};
		}

		public static HeroCharacteristics GetHeroCharacteristics()
		{
			var characteristics = Profile.Instance.Characteristics;
			var items = GetEquippedItems();

			return new HeroCharacteristics
			{
				Constitution = characteristics.Constitution + items.Sum(i => i.GetAttribute(AttributeId.IncConstitution)),
				Concentration = characteristics.Concentration + items.Sum(i => i.GetAttribute(AttributeId.IncConcentration)),
				Strength = characteristics.Strength + items.Sum(i => i.GetAttribute(AttributeId.IncStrength)),
				Dexterity = characteristics.Dexterity + items.Sum(i => i.GetAttribute(AttributeId.IncDexterity)),
				Intelligence = characteristics.Intelligence + items.Sum(i => i.GetAttribute(AttributeId.IncIntelligence))
			};
		}

		#endregion

		#region Methods

		private static List<ItemParams> GetEquippedItems()
		{
			// An entry with Count 3 counts its item three times; potions never add attributes.
			return Profile.Instance.Equipped.SelectMany(i => Enumerable.Repeat(Items.Get(i), i.Count.Int)).Where(i => i.Type != ItemType.Potion).ToList();
		}

		private static int GetSkillAttribute(SkillAttributeId id)
		{
			// Only passive skills that list the attribute count, each at its current level; with
			// none the result is 0.
			return Profile.Instance.Skills
				.Select(i => new { Params = Skills.Get(i.Id), Level = i.Level.Int })
				.Where(i => i.Params.Passive && i.Params.Attributes.Any(j => j.Id == id))
				.Sum(i => i.Params.GetAttribute(id, i.Level));
		}

		#endregion
	}
}
