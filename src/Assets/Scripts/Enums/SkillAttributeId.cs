using System.ComponentModel;

namespace Assets.Scripts.Enums
{
    /// <summary>
    /// Grouped by hundreds, with variants written as base plus 10 or 20: IncLightArmor is 210,
    /// IncMelee2H is 420, IncDaggerDamage is 510 and IncArcheryRange is 720. Changing a base moves
    /// its variants with it, and the variants reuse their base's Description key. DamageMax is
    /// DamageMin + 100, which is 900.
    /// </summary>
    public enum SkillAttributeId
    {
        /// <summary>
        /// Увеличивает максимальное здоровье
        /// </summary>
        [Description("[SKILL][INCHEALTH]")]
        IncHealth = 100,

        /// <summary>
        /// Увеличивает защиту
        /// </summary>
        [Description("[SKILL][INCDEFENSE]")]
        IncDefense = 200,

        /// <summary>
        /// Увеличивает защиту легким доспехом
        /// </summary>
        [Description("[SKILL][INCDEFENSE]")]
        IncLightArmor = IncDefense + 10,

        /// <summary>
        /// Увеличивает защиту тяжелым доспехом
        /// </summary>
        [Description("[SKILL][INCDEFENSE]")]
        IncHeavyArmor = IncDefense + 20,

        // Увеличение уклонения от атаки

        /// <summary>
        /// Увеличивает уклонение от атаки
        /// </summary>
        [Description("[SKILL][INCEVASION]")]
        IncEvasion = 300,

        // Увеличение атаки ближнего боя

        /// <summary>
        /// Увеличивает урон от атаки ближнего боя
        /// </summary>
        [Description("[SKILL][INCMELEE]")]
        IncMelee = 400,

        /// <summary>
        /// Увеличивает урон от атаки одноручным оружием
        /// </summary>
        [Description("[SKILL][INCMELEE]")]
        IncMelee1H = IncMelee + 10,

        /// <summary>
        /// Увеличивает урон от атаки двуручным оружием
        /// </summary>
        [Description("[SKILL][INCMELEE]")]
        IncMelee2H = IncMelee + 20,

        // Увеличение атаки лучника

        /// <summary>
        /// Увеличивает урон от атаки лучника
        /// </summary>
        [Description("[SKILL][INCARCHERY]")]
        IncArchery = 500,

        /// <summary>
        /// Увеличивает урон от атаки кинжала
        /// </summary>
        [Description("[SKILL][INCDAMAGEDAGGER]")]
        IncDaggerDamage = IncArchery + 10,

        // Увеличение блокирования атаки

        /// <summary>
        /// Увеличивает шанс блокирования атаки
        /// </summary>
        [Description("[SKILL][INCSHIELDCHANCE]")]
        IncShieldChance = 600,

        /// <summary>
        /// Увеличивает сила блока
        /// </summary>
        [Description("[SKILL][INCSHIELDBLOCK]")]
        IncShieldBlock = IncShieldChance + 10,

        // Увеличение точности

        /// <summary>
        /// Увеличивает точность удара
        /// </summary>
        [Description("[SKILL][INCMELEEACCURACY]")]
        IncMeleeAccuracy = 700,

        /// <summary>
        /// Увеличивает точность выстрела
        /// </summary>
        [Description("[SKILL][INCARCHERYACCURACY]")]
        IncArcheryAccuracy = 710,

        /// <summary>
        /// Увеличивает дальность атаки лучника
        /// </summary>
        [Description("[SKILL][INCARCHERYRANGE]")]
        IncArcheryRange = IncArcheryAccuracy + 10,

        // Атака и длительность эффекта

        /// <summary>
        /// Минимальный урон эффекта
        /// </summary>
        [Description("[SKILL][DAMAGEMIN]")]
        DamageMin = 800,

        /// <summary>
        /// Максимальный урон эффекта
        /// </summary>
        [Description("[SKILL][DAMAGEMAX]")]
        DamageMax = DamageMin + 100,

        /// <summary>
        /// Count, Time and Chance step by 10 from 1000, leaving room between them.
        /// </summary>
        [Description("[SKILL][EFFECTCOUNT]")]
        Count = 1000,

        /// <summary>
        /// Длительность эффекта
        /// </summary>
        [Description("[SKILL][EFFECTTIME]")]
        Time = 1010,

        /// <summary>
        /// Вероятность удара по врагу
        /// </summary>
        [Description("[SKILL][HITCHANCE]")]
        Chance = 1020,

        // Процент критического и редкого урона

        /// <summary>
        /// Увеличение силы критического урона
        /// </summary>
        [Description("[SKILL][CRITICALPOWER]")]
        IncCriticalPower = 1100,

        /// <summary>
        /// Увеличение вероятности нанесения критического урона
        /// </summary>
        [Description("[SKILL][CRITICALCHANCE]")]
        IncCriticalChance = 1200,

        /// <summary>
        /// Увеличение вероятности нанесения редкого урона
        /// </summary>
        [Description("[SKILL][CRITICALEXPERT]")]
        IncCriticalExpert = 1300,

        /// <summary>
        /// Увеличение урона умения
        /// </summary>
        [Description("[SKILL][INCDAMAGE]")]
        IncDamage = 1400,
    }
}
