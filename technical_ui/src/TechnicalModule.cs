using System;
using System.Windows.Forms;

namespace technical_ui
{
	using core;
	using System.Drawing;

	public class TechnicalModule : View
    {
		/// <summary>
		/// Every module shares the single core instance returned by getCore.
		/// </summary>
		private core.Core core = global::core.Core.getCore();
		private TechnicalView _tv;

        /// <summary>
        /// Регистрирует представление в ядре.
        /// Регистрация необходима, чтобы изменения в модели транслировались представлениям.
        /// Во время регистрации так же будет проинициализировано представление.
        /// </summary>
        public void register()
        {
            core.registerView(this);
        }

        /// <summary>
        /// Удаляет представление, "разрывается" связь с ядром.
        /// Так же удаляется форма.
        /// </summary>
		public void remove()
		{
            if (this._tv != null)
            {
			    // Disposes the form before unregistering, so the core no longer pushes updates to
			    // this module.
			    this._tv.Dispose();
            }
			core.removeView(this);
		}

        /// <summary>
        /// Получение размеров представления.
        /// </summary>
		public Size viewSize
		{
			get
			{
				// Throws if startView has not run yet, because _tv is still null until then.
				return this._tv.viewSize;
			}
		}
		
		/// <summary>
        /// Имя представления.
        /// </summary>
        /// <returns> Строка, содержащая имя представления </returns>
        public string name
        {
            get
            {
                return Properties.Settings.Default.viewName;
            }
        }

        /// <summary>
        /// Запуск представления. Создается новое представление.
        /// </summary>
        public void startView()
        {
            // Each call creates a new window; a previous one still open is closed first.
            if (this._tv != null && !this._tv.IsDisposed) this._tv.Close();
            this._tv = new TechnicalView();
            this._tv.startTechnicalView();
            this._tv.Visible = true;
        }

        /// <summary>
        /// Нажатие на соответствующий пункт меню запускает представление.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void clickOnMenu(object sender, EventArgs e)
        {
			this.startView();
        }

        /// <summary>
        /// Закрыть представление.
        /// </summary>
        public void endView()
        {
			this.remove();
        }

		/// <summary>
        /// Обновляет окно представления, все его элементы.
        /// </summary>
		public void repaint()
		{
		}


		/// <summary>
		/// Обновляет представление.
		/// </summary>
		/// <param name="osy"> Если true, то в первый раз будет вызвана ось X. </param>
		public void update(bool osy = false)
		{
			if (this._tv != null)
			{
                // The form may already have been closed by the user, and updating a disposed form
                // would throw.
                if(!this._tv.IsDisposed)
				this._tv.update(osy);
			}
        }

		/// <summary>
		/// Получение представления.
		/// </summary>
		public TechnicalView view
		{
			get
			{
				return this._tv;
			}
		}

        /// <summary>
        /// Инициализация представления.
        /// </summary>
		public void initializeView()
		{
			if (this._tv != null)
			{
                this._tv.initializeView();
                // The form is closed right after initialization, so a later startView creates a
                // fresh one.
                this._tv.Close();
			}
		}
    }
}
