/*
 * Enum with four screen edges: Left, Right, Top and Bottom.
 */
namespace Assets.Scripts.Common
{
    public enum PanelTweenPosition
    {
        Left,
        Right,
        Top,
        Bottom,
    }
}
