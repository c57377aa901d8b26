/*
 * Enum with two gang formations, numbered 0 and 1.
 */
namespace Assets.Scripts.Data
{
    public enum GangFormation
    {
        Formation2x1,
        Formation3x2,
    }
}
