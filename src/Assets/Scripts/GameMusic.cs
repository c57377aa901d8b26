/*
 * Enum of the two music tracks, Menu and Battle.
 */
namespace Assets.Scripts
{
    public enum GameMusic
    {
        Menu,
        Battle
    }
}
