using System.ComponentModel;

namespace Assets.Scripts.Enums
{
    /// <summary>
    /// Values are explicit and grouped by hundreds: base stats in the 20s, attack kinds at 100,
    /// elements at 200, restores at 300, stat increases at 400, requirements at 500 and shop at
    /// 600. Add new entries inside their group and keep existing numbers.
    /// </summary>
    public enum AttributeId
    {
        /// <summary>
        /// Защита
        /// </summary>
        [Description("Защита")]
        Protection = 20,

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Минимальный урон
        /// </summary>
        [Description("Урон")]
        DamageMin = 21,

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Максимальный урон
        /// </summary>
        DamageMax = 22,

        /// <summary>
        /// Дистанция стрельбы
        /// </summary>
        [Description("[ITEM][RANGE]")]
        Range = 23,

        /// <summary>
        /// Шанс блокировать удар
        /// </summary>
        [Description("[ITEM][SHIELDCHANCE]")]
        ShieldChance = 24,

        /// <summary>
        /// Сила блока
        /// </summary>
        [Description("[ITEM][SHIELDBLOCK]")]
        ShieldBlock = 25,

        /// <summary>
        /// Магический урон
        /// </summary>
        [Description("[ITEM][MAGICDAMAGE]")]
        MagicDamage = 26,

        // Атака

        /// <summary>
        /// Атака колющим
        /// </summary>
        [Description("[ITEM][SHARP]")]
        Sharp = 100,

        /// <summary>
        /// Атака рубящим
        /// </summary>
        [Description("[ITEM][BLUNT]")]
        Blunt = 101,

        // Стихия

        /// <summary>
        /// Атака огнем
        /// </summary>
        [Description("[ITEM][FIRE]")]
        Fire = 200,

        /// <summary>
        /// Атака холодом
        /// </summary>
        [Description("[ITEM][ICE]")]
        Ice = 201,

        /// <summary>
        /// Атака светом
        /// </summary>
        [Description("[ITEM][HOLY]")]
        Holy = 202,

        /// <summary>
        /// Атака ядом
        /// </summary>
        [Description("[ITEM][POISON]")]
        Poison = 203,

        /// <summary>
        /// Атака вампиризмом
        /// </summary>
        [Description("[ITEM][VAMPIRIC]")]
        Vampiric = 204,

        // Восстановление

        /// <summary>
        /// Восстановление здоровья
        /// </summary>
        [Description("[ITEM][HEALTH]")]
        RestoreHealth = 300,

        /// <summary>
        /// Восстановление силы духа
        /// </summary>
        [Description("[ITEM][ENERGY]")]
        RestoreEnergy = 301,

        // Увеличение характеристик

        /// <summary>
        /// Увеличение выносливости
        /// </summary>
        [Description("[ITEM][CONSTITUTION]")]
        IncConstitution = 400,

        /// <summary>
        /// Увеличение сосредоточенности
        /// </summary>
        [Description("[ITEM][CONCENTRATION]")]
        IncConcentration = 401,

        /// <summary>
        /// Увеличение силы
        /// </summary>
        [Description("[ITEM][STRENGTH]")]
        IncStrength = 402,

        /// <summary>
        /// Увеличение ловкости
        /// </summary>
        [Description("[ITEM][DEXTERITY]")]
        IncDexterity = 403,

        /// <summary>
        /// Увеличение разума
        /// </summary>
        [Description("[ITEM][INTELLIGENCE]")]
        IncIntelligence = 404,

        /// <summary>
        /// Увеличение дальности атаки
        /// </summary>
        [Description("[ITEM][RANGE]")]
        IncRange = 405,

        /// <summary>
        /// Увеличение получаемого опыта
        /// </summary>
        [Description("[ITEM][BONUSEXP]")]
        IncExp = 406,

        // Требования

        /// <summary>
        /// Требование выносливости
        /// </summary>
        [Description("[ITEM][CONSTITUTION]")]
        ReqConstitution = 500,

        /// <summary>
        /// Требования сосредоточенности
        /// </summary>
        [Description("[ITEM][CONCENTRATION]")]
        ReqConcentration = 501,

        /// <summary>
        /// Требование силы
        /// </summary>
        [Description("[ITEM][STRENGTH]")]
        ReqStrength = 502,

        /// <summary>
        /// Требование ловкости
        /// </summary>
        [Description("[ITEM][DEXTERITY]")]
        ReqDexterity = 503,

        /// <summary>
        /// Требование разума
        /// </summary>
        [Description("[ITEM][INTELLIGENCE]")]
        ReqIntelligence = 504,

        // Магазин

        /// <summary>
        /// Множитель цены
        /// </summary>
        [Description("[ITEM][GEMPRICE]")]
        GemPrice = 600,
    }
}
