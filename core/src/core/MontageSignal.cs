/*
 * Holds one signal of a montage: a label, an id, the index of the trace that shows it, and a
 * colour, on top of the formula that MontageFormula holds. Every constructor ends by calling
 * setColor, so the 40x15 bitmap swatch always matches the colour field. The first constructor
 * takes its montage and id from Core. The second wraps an existing Signal and builds a formula
 * that refers to that signal by label. The third sets the formula through setFormula.
 */
using System;
using System.Drawing;
// ze cs
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System.Windows.Forms;

namespace core
{
    public class MontageSignal : MontageFormula
    {

        /**
         * popisek signalu
         **/
        public String label;

        /**
         * identifikace signalu v ramci montaze
         **/
        public int id;

        /**
         * index kanalu v montazi pro jeho zobrazeni
         **/
        public int traceID;

        /**
         * bitmapa pro barvu signalu
         **/
        private Bitmap colorBitMap = new Bitmap(40, 15, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

        /// <summary>
        /// Only the default; each constructor then calls setColor so that the swatch bitmap gets
        /// painted.
        /// </summary>
        public Color color = CONSTANT.DefaultSignalTraceColor;

        /**
         * vytvoreni signalu s nastavenimi na zaklade prislusne montaze
         **/
        public MontageSignal()
        {
            this.color = CONSTANT.DefaultSignalTraceColor;
            setColor(this.color);
            // The signal joins whichever montage is active when it is created, and Core hands out
            // its id.
            this.montage = Core.getCore().activeMontage;
            this.id = Core.getCore().getFreeSignalID();
        }

        /**
         * vytvoreni prototypu signalu
         **/
        public MontageSignal(int traceIndex, int id, Signal s)
        {
            signal = new ModularSignal(s);
            this.id = id;
            // The source label becomes a reference, e.g. label EEG1 gives {s:EEG1}. The formula is
            // set directly here, so needCompute is not touched.
            this.formula = "{s:" + s.label + "}";
            this.traceID = traceIndex;
            this.label = s.label;
            this.color = CONSTANT.DefaultSignalTraceColor;
            setColor(this.color);
        }

        /**
         * vytvoreni signalu s nastavenim parametru
         **/
        public MontageSignal(int traceIndex, int id, String formula, String label = "default")
        {
            // Going through setFormula sets needCompute when the new formula differs from the
            // inherited one.
            setFormula(formula);
            this.label = label;
            this.traceID = traceIndex;
            this.id = id;
            this.color = CONSTANT.DefaultSignalTraceColor;
            setColor(this.color);
        }

        public int TraceID
        {
            get { return traceID; }
        }
        public String Label
        {
            get { return label; }
            set { this.label = value; }
        }

        /// <summary>
        /// Returns the swatch bitmap, not a Color; the colour value itself is in the color field.
        /// </summary>
        public Bitmap Color
        {
            get { return colorBitMap; }
        }

        public void setFormula(String s)
        {
            // a changed formula is computed again when its montage is shown
            if (s != this.formula) needCompute = true;
            this.formula = s;
        }

        public String getFormula()
        {
            return this.formula;
        }

        public void setColor(Color c)
        {
            this.color = c;
            Graphics g = Graphics.FromImage(this.colorBitMap);
            Brush brush = new SolidBrush(System.Drawing.Color.FromArgb(this.color.A, this.color.R, this.color.G, this.color.B));
            // Filling with white first means a translucent colour (alpha below 255) blends onto
            // white, not onto the previous swatch.
            g.FillRectangle(Brushes.White, 0, 0, 40, 15);
            g.FillRectangle(brush, 0, 0, 40, 15);
            Rectangle rect = new Rectangle(0, 0, 40, 15);
            ControlPaint.DrawBorder(g, rect, System.Drawing.Color.Black, ButtonBorderStyle.Solid);
            brush.Dispose();
            g.Dispose();
        }

        public void setColor(String s)
        {
            if (s != null)
            {
                // prevod stringu na barvu
                ColorConverter converter = new ColorConverter();
                // A string the converter cannot parse throws, and the catch then leaves both the
                // colour and the swatch unchanged.
                try
                {
                    Color c = (Color)converter.ConvertFromString(s);
                    setColor(c);
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
