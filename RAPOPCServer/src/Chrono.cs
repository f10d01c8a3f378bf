namespace RAPOPCServer
{
    /// <summary>
    /// Класс, отвечающий за параметры Архива
    /// </summary>
    class Chrono
    {
        /// <summary>
        /// Each part is a byte (0 to 255), so a four-digit year does not fit.
        /// </summary>
        public byte da_day;
        public byte da_mon;
        public byte da_year;
        public byte ti_hour;
        public byte ti_min;
        public byte ti_sec;

        /// <summary>
        /// Очистка
        /// </summary>
        public void Clear()
        {
            // Zero day and month do not form a real date.
            da_day = 0;
            da_mon = 0;
            da_year = 0;
            ti_hour = 0;
            ti_min = 0;
            ti_sec = 0;
        }


        /// <summary>
        /// Конструктор
        /// </summary>
        public Chrono()
        {
            Clear();
        }

        /// <summary>
        /// Копирование параметров
        /// </summary>
        /// <param name="src">Класс для копирования</param>
        public void Copy(Chrono src)
        {
            // Copies all six parts; src must not be null.
            da_day = src.da_day;
            da_mon = src.da_mon;
            da_year = src.da_year;
            ti_hour = src.ti_hour;
            ti_min = src.ti_min;
            ti_sec = src.ti_sec;
        }


    }
}
