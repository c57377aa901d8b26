/*
 * Enum with four directions: Left, Right, Up and Down.
 */
namespace Assets.Scripts.Common
{
    public enum TweenDirection
    {
        Left,
        Right,
        Up,
        Down
    }
}
