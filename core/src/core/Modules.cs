namespace core
{
    /// <summary>
    /// объедняет отображение и действия 
    /// </summary>
    interface Modules
    {

        /// <summary>
        /// This takes the Filter interface, so any implementation such as Filter50 can be passed.
        /// Modules has no access modifier, so it is internal.
        /// </summary>
        void ApplyFilter(Filter f);

        /// <summary>
        /// открывает dialog box
        /// </summary>
        void getSpecialMenu();

        /// <summary>
        /// регистрирует
        /// </summary>
        void register();

        /// <summary>
        /// показывает вид
        /// </summary>
        /// <returns></returns>
        View getView();

        /// <summary>
        /// отменяет регистрацию
        /// </summary>
        void unregister();

        /// <summary>
        /// отображает сигналы
        /// </summary>
        void loadSignals();

        /// <summary>
        /// перерисовывает
        /// </summary>
        void repaint();

        void setWindow(int start, int end);

        /// <summary>
        /// установление масштабирования по времени
        /// </summary>
        /// <param name="interval"></param>
        void setTimeScale(int interval);
    }
}
