/*
 * Enum of enemy tags starting at 1; each later member counts up implicitly.
 */
namespace Assets.Scripts.Enums
{
    public enum EnemyTag
    {
        // Размер

        Human1H = 1,

        Human2H,
        Size50,
        Size75,
        Size125,
        Size150,

        PreBoss,
        NoChest
    }
}
