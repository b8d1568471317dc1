using System;


namespace core
{
    /// <summary>
    /// показывает визуальное представление сигналов, а также всю информацию
    /// </summary>
    public interface  View
    {
        /// <summary>
        /// регистрирует вид
        /// </summary>
        void register();

        /// <summary>
        /// удаляет вид, если только 1 или несколько
        /// </summary>
        void remove();

        /// <summary>
        /// This has the EventHandler signature, so it can be attached directly to a Windows Forms
        /// menu Click event.
        /// </summary>
        void clickOnMenu(object sender, EventArgs e);

        System.Drawing.Size viewSize { get; }

        string name {get;}
        void startView();
        void endView();
        void repaint();

        /// <summary>
        /// деактивация вида
        /// </summary>
        /// <param name="osy">выравнивание масштабной сетки</param>
        void update(bool osy=false);

        /// <summary>
        /// отображает начало виджета
        /// </summary>
        void initializeView();
    }
}
