/*
 * Enum of enemy attribute keys numbered from 0; only Blocking and Shield carry Russian Description
 * text.
 */
using System.ComponentModel;

namespace Assets.Scripts.Enums
{
    public enum EnemyAttributeId
    {
        [Description("Блокирование")]
        Blocking,

        [Description("Щит")]
        Shield,

        CriticalChance,

        CriticalPower,

        Evasion,

        BallSpeed,
    }
}
