/*
 * Enum of item categories. None is -1, so Currency starts at 0, and each later member counts up
 * and carries Russian Description text.
 */
using System.ComponentModel;

namespace Assets.Scripts.Enums
{
    public enum ItemType
    {
        None = -1,

        [Description("Валюта")]
        Currency, // Валюта (Золото)

        [Description("Зелье")]
        Potion, // Зелье (Здоровье и т.д.)

        [Description("Оружие")]
        Weapon, // Оружие

        [Description("Щит")]
        Shield, // Щит

        [Description("Доспех")]
        Armor,

        [Description("Шлем")]
        Helmet,

        [Description("Перчатки")]
        Glove,

        [Description("Сапоги")]
        Boot,

        [Description("Кольцо")]
        Ring, // Кольцо
    }
}
