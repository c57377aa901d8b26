/*
 * Enum of item tags in numbered groups: Weapon1H and Weapon2H from 0, weapon kinds from 100,
 * Heavy, Light and Robe from 200, and Quest and Unique from 300.
 */
namespace Assets.Scripts.Enums
{
    public enum ItemTag
    {
        Weapon1H,
        Weapon2H,

        // ближний бой
        Sword = 100,

        Dagger,
        Hammer,
        Axe,
        Polearm,

        // дальний бой
        Bow,

        Crossbow,
        Wand,

        Heavy = 200,

        Light,

        Robe,

        // Квестовый предмет
        Quest = 300,
        Unique
    }
}
