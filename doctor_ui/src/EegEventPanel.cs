/*
 * Paints its whole area with half-transparent blue (alpha 128) over whatever the parent draws
 * beneath it. Three parts make the see-through effect: the WS_EX_TRANSPARENT style, an
 * OnPaintBackground that clears nothing, and InvalidateEx. InvalidateEx makes the parent repaint
 * the rectangle under the panel, together with its children, so the overlay is drawn again on top.
 * Inv and the timer's Tick handler both go through InvalidateEx.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SharpGL;

namespace doctor_ui
{
    public class EegEventPanel : Panel
    {
        private Timer refreshTimer = new Timer();

        public EegEventPanel()
        {
            refreshTimer.Tick += new EventHandler(TickHandler);
            // Each Tick, every 500 ms while the timer runs, asks the parent to repaint under the
            // panel.
            refreshTimer.Interval = 500;
        }

        protected void TickHandler(object sender, EventArgs e)
        {
            InvalidateEx();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x00000020; // WS_EX_TRANSPARENT 
                return cp;
            }
        }

        public void Inv() {
            InvalidateEx();
        }

        protected void InvalidateEx()
        {
            if (Parent == null)
                return;
            Rectangle rc = new Rectangle(Location, Size);
            // Invalidating the parent rather than this panel lets the parent redraw what lies
            // beneath first.
            Parent.Invalidate(rc, true);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Заметьте, не вызывается базовый класс
            // Это самое важное, теперь знаете
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Рисуем что нам надо
            Graphics gr = this.CreateGraphics();
            SolidBrush yBrush = new SolidBrush(Color.FromArgb(128, 0, 0, 255));

            gr.FillRectangle(yBrush, new Rectangle(0, 0, Width, Height));
            // Освобождаем системные ресурсы
            yBrush.Dispose();
            gr.Dispose();
        }
    }
}
