/*
 * Enum with two input event phases, Down and Up.
 */
namespace Assets.Scripts.Common
{
    public enum EventType
    {
        Down,
        Up
    }
}
