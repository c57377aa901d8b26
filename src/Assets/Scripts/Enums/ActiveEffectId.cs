/*
 * Enum of active effect ids, numbered from 0 in order.
 */
namespace Assets.Scripts.Enums
{
    public enum ActiveEffectId
    {
        Stun,
        Freeze,
        AdrenalineDefense,
        AdrenalineEvasion,
        Rage,
        DoubleShot,
    }
}
