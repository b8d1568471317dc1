/*
 * Describes one event colour: RGB channels, an opacity on a 0 to 255 scale, a name, a label,
 * visibility and new-item flags, and a 40 by 15 swatch bitmap for display. Each constructor and
 * setter ends in setColor(Color), which copies the channels from the given colour and redraws the
 * swatch using the stored opacity. For that reason, opacity must be set before that call to appear
 * in the swatch. The Opacity property exposes the same value as a percentage string.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace core
{
    public class EventColor
    {
        private int id;
        /// <summary>
        /// Channels are stored as floats but cast to byte whenever a Color is built.
        /// </summary>
        public float r, g, b, opacity;
        public string name, popis;
        public bool isNew = false;
        public Guid objid = Guid.NewGuid();
        public bool isShown = true;
        public Color color;
        public Color oldColor;
        /// <summary>
        /// This is replaced with a fresh bitmap on every setColor call, so anyone holding an older
        /// reference keeps the old picture.
        /// </summary>
        private System.Drawing.Bitmap colorBitMap = new Bitmap(40, 15, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        /// <summary>
        /// All channels and opacity are still 0 here, so the colour starts as fully transparent
        /// black.
        /// </summary>
        public EventColor(bool IsNew = false)
        {
            isNew = IsNew;
            setColor(System.Drawing.Color.FromArgb((byte)opacity,(byte)r, (byte)g, (byte)b));
        }
        public EventColor(float r, float g, float b)
        {

            this.r = r;
            this.g = g;
            this.b = b;
            opacity = 102;
            setColor(System.Drawing.Color.FromArgb((byte)opacity, (byte)this.r, (byte)this.g, (byte)this.b));
            name = "R:" + r + " G:" + g + " B:" + b;
        }
        public EventColor(float r, float g, float b,string s)
        {

            this.r = r;
            this.g = g;
            this.b = b;
            opacity = 102;
            setColor(System.Drawing.Color.FromArgb((byte)opacity, (byte)this.r, (byte)this.g, (byte)this.b));
            name = s;
        }
        /// <summary>
        /// An opacity below 1 is read as a fraction of 255, so 0.4 becomes 102; values of 1 and
        /// above are taken as they are. The constructors without an opacity use 102, which is about
        /// 40%.
        /// </summary>
        public EventColor(float r, float g, float b,float o)
        {

            this.r = r;
            this.g = g;
            this.b = b;
            if (o < 1)
            {
                opacity = o * 255;
            }
            else
            {
                opacity = o;
            }
            setColor(System.Drawing.Color.FromArgb((byte)opacity, (byte)this.r, (byte)this.g, (byte)this.b));
            name = "R:" + r + " G:" + g + " B:" + b;
        }
        public EventColor(float r, float g, float b, float o, string s)
        {

            this.r = r;
            this.g = g;
            this.b = b;
            if (o < 1)
            {
                opacity = o * 255;
            }
            else
            {
                opacity = o;
            }
            setColor(System.Drawing.Color.FromArgb((byte)opacity, (byte)this.r, (byte)this.g, (byte)this.b));
            name = s;
        }
        public EventColor(int r, int g, int b)
        {

            this.r = r;
            this.g = g;
            this.b = b;
            opacity = 102;
            setColor(System.Drawing.Color.FromArgb((byte)opacity, (byte)this.r, (byte)this.g, (byte)this.b));
            name = "R:" + r + " G:" + g + " B:" + b;
        }
        public EventColor(int r, int g, int b, string s)
        {

            this.r = r;
            this.g = g;
            this.b = b;
            opacity = 102;
            setColor(System.Drawing.Color.FromArgb((byte)opacity, (byte)this.r, (byte)this.g, (byte)this.b));
            name = s;
        }
        /// <summary>
        /// Unlike the float overloads, the int opacity is always taken as it is, on the 0 to 255
        /// scale.
        /// </summary>
        public EventColor(int r, int g, int b, int o)
        {

            this.r = r;
            this.g = g;
            this.b = b;
            opacity = o;
            setColor(System.Drawing.Color.FromArgb((byte)opacity, (byte)this.r, (byte)this.g, (byte)this.b));
            name = "R:" + r + " G:" + g + " B:" + b;
        }
        public EventColor(int r, int g, int b, int o, string s)
        {

            this.r = r;
            this.g = g;
            this.b = b;
            opacity = o;
            setColor(System.Drawing.Color.FromArgb((byte)opacity, (byte)this.r, (byte)this.g, (byte)this.b));
            name = s;
        }
        /// <summary>
        /// The stored opacity is 255 whatever the alpha of c, so the swatch is drawn opaque while
        /// color keeps c's own alpha.
        /// </summary>
        public EventColor(System.Drawing.Color c)
        {

            r = c.R;
            g = c.G;
            b = c.B;
            opacity = 255;
            setColor(c);
            name = c.Name;
        }
        /// <summary>
        /// Setting ID, Name or Label clears isNew.
        /// </summary>
        public int ID
        {
            get { return id; }
            set { 
                id = value; 
                isNew =false;}
        }
        public string Name
        {
            get { return name; }
            set
            {
            name = value;
                isNew =false;
            }
        }
        public string Label
        {
            get { return popis; }
            set
            {
            popis = value;
                isNew =false;
            }
        }
        public System.Drawing.Bitmap Color
        {
            get
            {
                return colorBitMap;
            }
        }
        public string Opacity
        {
            get
            {
                // Converts the 0 to 255 value into a percentage: 102 / 2.55 rounds to 40, shown as
                // 40%.
                return Math.Round(opacity / 2.55) + "%";

            }
            set
            {

                // Null sets opacity to 0 without redrawing the swatch. Text that does not parse as
                // a number after removing % and spaces changes nothing. A parsed value is scaled
                // by 2.55, so 40% gives 102.
                if (value == null)
                {
                    opacity = 0;
                }
                else
                {
                    var s = value.Replace("%", "").Trim();
                    float o;
                    if (float.TryParse(s, out o))
                    {
                        setOpacity((float)(o * 2.55));
                    }
                }
            }
        }
        public bool Show
        {
            get
            {
                return isShown;
            }
            set
            {
                isShown = value;
            }
        }
        public void setColor(string sc)
        {
            // Accepts what ColorConverter understands, such as a colour name or a #RRGGBB string.
            // If parsing fails, the exception is swallowed and the colour stays as it was.
            ColorConverter cc = new ColorConverter();
            try
            {
                setColor((System.Drawing.Color)cc.ConvertFromString(sc));

            }
            catch (Exception) { }
        }
        public void setOpacity(int o)
        {
            opacity = o;
            // Keeps the current RGB and rebuilds the colour with the new alpha, which also redraws
            // the swatch.
            setColor(System.Drawing.Color.FromArgb((byte)opacity, color.R, color.G, color.B));
        }
        public void setOpacity(float o)
        {
            if (o < 1)
            {
                opacity = (int)(o*255);
            }
            else
            {
                opacity = o;
            }
            setColor(System.Drawing.Color.FromArgb((byte)opacity, color.R, color.G, color.B));
        }
        public void setColor(System.Drawing.Color c)
        {
                // When switching to plain Black or White from another colour, that other colour is
                // kept in oldColor with the current opacity. Switching between Black and White
                // leaves oldColor untouched.
                if (c.Equals(System.Drawing.Color.Black) || c.Equals(System.Drawing.Color.White))
                {
                    if (!color.Equals(System.Drawing.Color.Black) && !color.Equals(System.Drawing.Color.White))
                    {
                        oldColor = System.Drawing.Color.FromArgb((byte)opacity, (byte)r, (byte)g, (byte)b);
                    }
                }

            color = c;
            r = c.R;
            g = c.G;
            b = c.B;
            colorBitMap = new Bitmap(40, 15, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            System.Drawing.Graphics graphBitmap = System.Drawing.Graphics.FromImage(colorBitMap);

            // The swatch alpha comes from the opacity field, not from c.A.
            System.Drawing.Brush colorBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb((byte)opacity,(byte)r, (byte)g, (byte)b));

            graphBitmap.FillRectangle(colorBrush, 0, 0, 40, 15);
            System.Drawing.Rectangle rRect = new System.Drawing.Rectangle(0, 0, 40, 15);
            // A black border is drawn over the fill so the swatch edge shows even for white.
            // Afterwards the brush and Graphics are disposed, while the bitmap stays as the
            // swatch.
            ControlPaint.DrawBorder(graphBitmap, rRect, System.Drawing.Color.Black, ButtonBorderStyle.Solid);
            colorBrush.Dispose();
            graphBitmap.Dispose();
        }

    }
}
