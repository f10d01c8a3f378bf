namespace RAPOPCServer
{
    /// <summary>
    /// Класс, отвечающий за параметры для архива
    /// </summary>
    class ChronoArch
    {
        /// <summary>
        /// Same parts as Chrono without minutes and seconds, so archive times resolve only to the
        /// hour.
        /// </summary>
        public byte da_day;
        public byte da_mon;
        public byte da_year;
        public byte ti_hour;

        /// <summary>
        /// Очистка
        /// </summary>
        public void Clear()
        {
            da_day = 0;
            da_mon = 0;
            da_year = 0;
            ti_hour = 0;
        }


        /// <summary>
        /// Конструктор
        /// </summary>
        public ChronoArch()
        {
            Clear();
        }
    }
}
