namespace core
{
    /// <summary>
    /// Filter50 implements this. It multiplies time_offset and timeScale by SamplesPerRecord to get
    /// the sample indices it filters.
    /// </summary>
    public interface Filter
    {
        /// <summary>
        /// low/high pass фильтр
        /// </summary>
        /// <param name="s">сигналы</param>
        /// <param name="frek">первая частота</param>
        /// <param name="frek2">вторая частота</param>
        /// <param name="time_offset">первый байт</param>
        /// <param name="timeScale">размер ленты в секундах</param>
        void applyFilterHPDP(Signal s, double frek, double frek2, float time_offset, float timeScale);

        /// <summary>
        /// Полосовойфильтр/notch фильтр
        /// </summary>
        /// <param name="s">сигналы</param>
        /// <param name="frek">первая частота</param>
        /// <param name="frek2">вторая частота</param>
        /// <param name="frek3">третья частота</param>
        /// <param name="frek4">четвертая частота</param>
        /// <param name="time_offset">первый байт</param>
        /// <param name="timeScale">размер ленты в секундах</param>
        void applyFilterPP(Signal s, double frek, double frek2, double frek3, double frek4, float time_offset, float timeScale);
    }

}
