/*
 * Wraps a DoctorView window as a view that registers with the shared Core. startView builds the
 * window, shows it with the current file name in its title, paints the graph and gives the OpenGL
 * control focus. update and initializeView check _dv for null first. repaint, createNewView and
 * viewSize use _dv directly, so startView must have run before they are called. remove disposes
 * the window and unregisters this module from Core.
 */
using System;
using core;
using System.Drawing;
using System.Threading;

namespace doctor_ui
{
	public class DoctorModule : View
	{
        private Core core = Core.getCore();

        /// <summary>
        /// Null until startView runs; each call to startView replaces it with a new window.
        /// </summary>
        private DoctorView _dv;
        private Thread thread;
        
        public DoctorView view { get { return _dv; } }

        public void register()
        {
            core.registerView(this);
        }

        public void createNewView() {
            _dv.graphPanel.createNewView();
        }

        public void remove()
        {
            if (_dv != null) {
                _dv.Dispose ();
            }
            core.removeView(this);
        }

        public Size viewSize 
        { 
            get {
                return _dv.viewSize;
            }
        }

        public string name {
            get
            {
               return Properties.Settings.Default.viewName;
            }
        }
        
        public void startView()
        {
            _dv = new DoctorView();
            _dv.startDoctorView();
            _dv.update();
            // Needs core.currentFile to be set, since its FileName is read here.
            _dv.Text += " - " + core.currentFile.FileName;
            _dv.Visible = true;
            _dv.repaintGraph();
            _dv.graphPanel.OpenGLControl.Focus();
        }

        public void clickOnMenu(object sender, EventArgs e)
        {
            startView();
        }

		public void endView() 
		{
            remove();
		}

        public void repaint()
        {
            _dv.repaintGraph();
        }

        public void update(bool osy = false) {
            if (_dv != null) {
                // A window the user has closed is disposed but still referenced, so updating it is
                // skipped.
                if (!_dv.IsDisposed) {
                    _dv.update(osy);
               }
            }
        }

		public void initializeView()
		{
            if (_dv != null) {
               // Resets the window's state before closing it.
               _dv.initializeView();
               _dv.Close();
            }
		}
	}
}
