// Stand-in for SharpGL (not served; it drives native OpenGL): an OpenGLControl that raises
// OpenGLDraw from its paint, and an OpenGL class that draws the calls GraphPanel makes with GDI+.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SharpGL
{
    public enum RenderContextType { DIBSection, NativeWindow, HiddenWindow, FBO }

    public class OpenGLControl : Control, ISupportInitialize
    {
        private OpenGL gl = new OpenGL();

        public int BitDepth { get; set; }
        public bool DrawFPS { get; set; }
        public float FrameRate { get; set; }
        public RenderContextType RenderContextType { get; set; }
        public OpenGL OpenGL { get { return gl; } }

        public event PaintEventHandler OpenGLDraw;

        public OpenGLControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
        }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnPaintBackground(PaintEventArgs e) { }

        protected override void OnPaint(PaintEventArgs e)
        {
            gl.Target(e.Graphics, ClientSize);
            if (OpenGLDraw != null) OpenGLDraw(this, e);
            gl.Target(null, ClientSize);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }
    }

    public class OpenGL
    {
        public const uint GL_COLOR_BUFFER_BIT = 0x4000;
        public const uint GL_DEPTH_BUFFER_BIT = 0x0100;
        public const uint GL_PROJECTION = 0x1701;
        public const uint GL_BLEND = 0x0BE2;
        public const uint GL_SRC_ALPHA = 0x0302;
        public const uint GL_ONE_MINUS_SRC_ALPHA = 0x0303;
        public const uint GL_LINES = 0x0001;
        public const uint GL_LINE_STRIP = 0x0003;

        private Graphics g;
        private Size size;
        private System.Drawing.Color clearColor = System.Drawing.Color.Black;
        private float r, gr, b, a = 1;
        private bool blend;
        private double left, right = 1, bottom = 1, top;
        private uint mode;
        private List<PointF> vertices = new List<PointF>();

        internal void Target(Graphics graphics, Size s)
        {
            g = graphics;
            size = s;
        }

        /// <summary>
        /// The mask is ignored, so each call fills the whole control with the clear colour made
        /// opaque, whereas OpenGL clears only the buffers the mask names and keeps the clear alpha.
        /// </summary>
        public void Clear(uint mask)
        {
            if (g != null) g.Clear(System.Drawing.Color.FromArgb(255, clearColor));
        }

        public void ClearColor(float red, float green, float blue, float alpha)
        {
            clearColor = System.Drawing.Color.FromArgb(channel(alpha), channel(red), channel(green), channel(blue));
        }

        /// <summary>
        /// Ignored here, whereas OpenGL selects which matrix stack the later calls change.
        /// </summary>
        public void MatrixMode(uint m) { }

        /// <summary>
        /// Resets the mapping to 0..1 across and 0..1 downwards, unlike OpenGL's identity, which
        /// spans -1..1 with y pointing up.
        /// </summary>
        public void LoadIdentity()
        {
            left = top = 0;
            right = bottom = 1;
        }

        /// <summary>
        /// Maps left..right and top..bottom onto the control's width and height.
        /// </summary>
        public void Ortho(double l, double rt, double bm, double tp, double zNear, double zFar)
        {
            // Replaces the bounds and ignores the depth range, whereas OpenGL multiplies the
            // current matrix by the projection.
            left = l; right = rt; bottom = bm; top = tp;
        }

        public void Enable(uint cap) { if (cap == GL_BLEND) blend = true; }
        public void Disable(uint cap) { if (cap == GL_BLEND) blend = false; }
        public void BlendFunc(uint sfactor, uint dfactor) { }

        public void Color(float red, float green, float blue) { Color(red, green, blue, 1f); }

        public void Color(float red, float green, float blue, float alpha)
        {
            r = red; gr = green; b = blue; a = alpha;
        }

        public void Begin(uint m)
        {
            mode = m;
            vertices.Clear();
        }

        public void Vertex(double x, double y)
        {
            vertices.Add(map(x, y));
        }

        public void End()
        {
            if (g == null) return;
            using (Pen pen = new Pen(current()))
            {
                if (mode == GL_LINE_STRIP && vertices.Count > 1) g.DrawLines(pen, vertices.ToArray());
                if (mode == GL_LINES)
                    for (int i = 0; i + 1 < vertices.Count; i += 2) g.DrawLine(pen, vertices[i], vertices[i + 1]);
            }
            vertices.Clear();
        }

        public void Rect(double x1, double y1, double x2, double y2)
        {
            if (g == null) return;
            PointF p1 = map(x1, y1), p2 = map(x2, y2);
            using (Brush brush = new SolidBrush(current()))
            {
                g.FillRectangle(brush, Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Abs(p2.X - p1.X), Math.Abs(p2.Y - p1.Y));
            }
        }

        private System.Drawing.Color current()
        {
            return System.Drawing.Color.FromArgb(blend ? channel(a) : 255, channel(r), channel(gr), channel(b));
        }

        private static int channel(float v)
        {
            return (int)(Math.Max(0, Math.Min(1, v)) * 255);
        }

        private PointF map(double x, double y)
        {
            return new PointF((float)((x - left) / (right - left) * size.Width), (float)((y - top) / (bottom - top) * size.Height));
        }
    }
}

namespace SharpGL.SceneGraph.Assets
{
    /// <summary>
    /// Only the namespace is used (EventControler.cs imports it).
    /// </summary>
    internal class Asset { }
}
