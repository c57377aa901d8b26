using System;

namespace Assets.Scripts.Database.Funcs
{
    public class DatabaseFuncs
    {
        /// <summary>
        /// Форула по которой рассчитывается опыт для уровня
        /// </summary>
        public static long GetExp(int level)
        {
            double exp = 3000 * Math.Pow(level, 1.25);
            // Truncates down to whole thousands: level 2 gives 3000 * 2^1.25 ≈ 7135, which becomes
            // 7000.
            exp = 1000 * Math.Truncate(exp / 1000);
            return (long)exp;
        }
    }

}
