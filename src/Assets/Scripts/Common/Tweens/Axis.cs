/*
 * Enum with the three axes X, Y and Z, numbered 0 to 2.
 */
namespace Assets.Scripts.Common.Tweens
{
    public enum Axis
    {
        X,
        Y,
        Z,
    }
}
