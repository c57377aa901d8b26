/*
 * Enum of creature type categories, with Unknown at zero as the default value.
 */
namespace Assets.Scripts.Enums
{
    /// <summary>
    /// Типы существ
    /// </summary>
    public enum UnitType
    {
        Unknown,
        Beasts,
        Humanoids,
        Plants,
        Insects,
        Undead,
        Demons,
        Dragons,
        Magics,
        Mechanics
    }
}
