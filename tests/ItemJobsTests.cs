/*
 * Plays scripted shop and inventory sessions on saved heroes and reads prices, bag contents,
 * equipped slots and characteristics from the transcript. Bag counts show as "xN" only above one,
 * so a line without a count is a single item. One session runs many clicks, and each check looks
 * at the text that follows the step it concerns.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shop, inventory, characteristics
    /// </summary>
    public class ItemJobsTests
    {
        /// <summary>
        /// Gold prices: a potion bought for 100 sells back for 50, taking 1000 gold to 900 and then
        /// to 950.
        /// </summary>
        [Fact]
        public void ShopsBuyAndSellForGoldOrGems()
        {
            var saves = Play.Hero("ClearedLocations=" + Play.Cleared("RoyalForest.4"), "LastZone=1", "LastLocation=\"RoyalForest.4\"", "Items=" + Play.Items("Gold*1000", "Gem*5"));
            var output = Play.Host(saves, "click Continue", "click GameShop", "click ShopBag/HealthPotionSmall", "click Buy", "click PlayerBag/HealthPotionSmall", "click Sell",
                "click ShopBag/LongBow", "click ShopBag/Gold", "click Back", "click GemShop", "click Enter", "click ShopBag/VenomDagger", "click Buy", "click ShopBag/ScholarRing", "click ShopBag/Gem");

            Assert.Contains("ShopName: Hunters' Lodge", Play.After(output, "click GameShop"));
            Assert.Contains("ItemPrice: 100 gold", Play.After(output, "click ShopBag/HealthPotionSmall"));
            Assert.Contains("[PlayerBag/Gold] x900\n  [PlayerBag/Gem] x5\n  [PlayerBag/HealthPotionSmall]\n", Play.After(output, "click Buy"));
            Assert.Contains("> sound: ShopActions", Play.After(output, "click Buy"));
            Assert.Contains("ItemPrice: 50 gold", Play.After(output, "click PlayerBag/HealthPotionSmall"));
            Assert.Contains("[PlayerBag/Gold] x950\n  [PlayerBag/Gem] x5\n", Play.After(output, "click Sell"));
            // The LongBow cannot be bought here but is tried on the dummy, and gold itself has no
            // price.
            Assert.Contains("[Buy] (disabled)", Play.After(output, "click ShopBag/LongBow"));
            Assert.Contains("Dummy wears JunoGloves, PeasantClothing, LongBow", Play.After(output, "click ShopBag/LongBow"));
            Assert.DoesNotContain("ItemPrice", Play.After(output, "click ShopBag/Gold"));
            Assert.Contains("[Buy] (disabled)", Play.After(output, "click ShopBag/Gold"));
            // In the gem shop the VenomDagger costs 4 of the 5 gems, leaving one gem, which shows
            // without a count. After that the ScholarRing and gems can no longer be bought.
            Assert.Contains("ItemPrice: 4 gems", Play.After(output, "click ShopBag/VenomDagger"));
            Assert.Contains("[ShopBag/Gem] x4\n", output.Substring(output.LastIndexOf("$ click Buy")));
            Assert.Contains("[PlayerBag/Gold] x950\n  [PlayerBag/Gem]\n  [PlayerBag/VenomDagger]", output.Substring(output.LastIndexOf("$ click Buy")));
            Assert.Contains("[Buy] (disabled)", Play.After(output, "click ShopBag/ScholarRing"));
            Assert.Contains("[Buy] (disabled)", Play.After(output, "click ShopBag/Gem"));

            // After DarkForest.5 the UberShop lists 62 entries, 9999 gold among them, and its
            // ArielRing shows no price.
            output = Play.Host(Play.Hero("ClearedLocations=" + Play.Cleared("DarkForest.5"), "LastZone=3"), "click Continue", "click UberShop", "click Enter", "click ShopBag/ArielRing");

            Assert.Equal(62, Regex.Matches(Play.Last(output), @"\[ShopBag/").Count);
            Assert.Contains("[ShopBag/Gold] x9999", Play.Last(output));
            Assert.DoesNotContain("ItemPrice", Play.Last(output));
        }

        [Fact]
        public void EquipKeepsOneOfAKindThreePotionsTwoRingsAndTwoHandsWithoutShield()
        {
            var saves = Play.Hero("SkillPoints=0", "Items=" + Play.Items("Gold*1000", "HealthPotionSmall*4", "CopperRing*3", "Greatsword", "LongBow", "LeatherCap"),
                "Characteristics={\"Constitution\":15,\"Concentration\":10,\"Strength\":30,\"Dexterity\":5,\"Intelligence\":5}");
            var output = Play.Host(saves, "click Continue", "click Inventory", "click PlayerBag/HealthPotionSmall", "click Equip", "click Equip", "click Equip", "click Equip",
                "click PlayerBag/CopperRing", "click Equip", "click Equip", "click Equip", "click PlayerBag/LongBow", "click PlayerBag/Gold",
                "click PlayerBag/LeatherCap", "click Equip", "click PlayerBag/Greatsword", "click Equip", "click Helmet", "click Remove");
            var last = Play.Last(output);

            // Before any change the hero has a sword and a wooden shield, no helmet and no rings,
            // and a 15% shield.
            Assert.Contains("Helmet: empty\n  [Armor] PeasantClothing\n  [Weapon] FamilySword\n  [Shield] WoodenShield\n  Ring1: empty", Play.After(output, "click Inventory"));
            Assert.Contains("Shield: 15%", Play.After(output, "click Inventory"));
            // Four potion clicks fill three potion slots and leave one potion in the bag. Three
            // ring clicks fill two ring slots and leave one ring.
            Assert.Contains("[Potion1] HealthPotionSmall\n  [Potion2] HealthPotionSmall\n  [Potion3] HealthPotionSmall\n", last);
            Assert.Contains("[Ring1] CopperRing\n  [Ring2] CopperRing\n", last);
            Assert.Contains("[PlayerBag/CopperRing]\n", last);
            Assert.Contains("[PlayerBag/HealthPotionSmall]\n", last);
            Assert.Contains("HealthMax: 190", last);
            // Neither the bow nor gold can be equipped from the bag.
            Assert.Contains("[Equip] (disabled)", Play.After(output, "click PlayerBag/LongBow"));
            Assert.Contains("[Equip] (disabled)", Play.After(output, "click PlayerBag/Gold"));
            // The helmet is already on when the Greatsword is equipped.
            Assert.Contains("[Helmet] LeatherCap", Play.After(output, "click PlayerBag/Greatsword"));
            // The Greatsword takes both the weapon and shield slots, sending the sword and the
            // wooden shield back to the bag and dropping the shield to 0%. Removing the helmet
            // returns the cap to the bag as well.
            Assert.Contains("[Weapon] Greatsword\n  [Shield] Greatsword", last);
            Assert.Contains("[PlayerBag/FamilySword]", last);
            Assert.Contains("[PlayerBag/WoodenShield]", last);
            Assert.Contains("[PlayerBag/LeatherCap]", last);
            Assert.Contains("Helmet: empty", last);
            Assert.Contains("Dummy wears JunoGloves, PeasantClothing, Greatsword", last);
            Assert.Contains("Shield: 0%", last);
        }

        /// <summary>
        /// Two points are spent, on Strength and then Constitution, after which the third plus
        /// button is disabled.
        /// </summary>
        [Fact]
        public void PlusButtonsMovePointsIntoCharacteristics()
        {
            var output = Play.Host(Play.Hero("SkillPoints=2", "Equipped=" + Play.Items("FamilySword", "WoodenShield", "PeasantClothing", "JunoGloves", "CopperRing")),
                "click Continue", "click Characteristics", "click IncStrength", "click IncConsitution", "click IncDexterity");

            Assert.Contains("Consitution: 17\n  [IncConsitution] +\n", Play.After(output, "click Characteristics"));
            // Strength 10 to 11 raises damage from 72-108 to 73-109, one point at each end.
            // Constitution 17 to 18 raises HealthMax from 170 to 180.
            Assert.Contains("HealthMax: 170", Play.After(output, "click Characteristics"));
            Assert.Contains("Damage: 72-108", Play.After(output, "click Characteristics"));
            Assert.Contains("Strength: 11", Play.After(output, "click IncStrength"));
            Assert.Contains("Damage: 73-109", Play.After(output, "click IncStrength"));
            Assert.Contains("SkillPoints: 1", Play.After(output, "click IncStrength"));
            Assert.Contains("> sound: IncCharacteristics", Play.After(output, "click IncStrength"));
            Assert.Contains("Consitution: 18\n  [IncConsitution] + (disabled)", Play.After(output, "click IncConsitution"));
            Assert.Contains("HealthMax: 180", Play.After(output, "click IncConsitution"));
            Assert.Contains("IncDexterity is disabled", Play.Last(output));
            Assert.Contains("Dexterity: 5", Play.Last(output));
        }
    }
}
