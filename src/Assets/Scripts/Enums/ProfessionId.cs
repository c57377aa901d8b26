/*
 * Enum of profession ids, with None at zero as the default value.
 */
namespace Assets.Scripts.Enums
{
    public enum ProfessionId
    {
        None,
        Warrior,
        Scout,
        Wizard
    }
}
