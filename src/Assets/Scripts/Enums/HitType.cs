/*
 * Enum of hit kinds, with Unknown at zero as the default value.
 */
namespace Assets.Scripts.Enums
{
    public enum HitType
    {
        Unknown,
        Melee,
        Arrow,
        Magic,
        Special
    }
}
