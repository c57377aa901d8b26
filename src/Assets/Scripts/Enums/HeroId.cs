/*
 * Enum of hero ids, with None at zero as the default value.
 */
namespace Assets.Scripts.Enums
{
    public enum HeroId
    {
        None,
        StoneHead,
        OakStump,
        HawkEye,
        BookWorm,
    }
}
