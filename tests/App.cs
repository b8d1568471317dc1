using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using core;
using doctor_ui;
using technical_ui;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EEG.Tests
{
    /// <summary>
    /// One GDF 2 channel for App.Write: digital samples given by a function of the sample index.
    /// </summary>
    public class Channel
    {
        public string Label;
        public uint Type = 3;
        public uint Spr = 64;
        public double PhysMin = -100, PhysMax = 100, DigMin = -1000, DigMax = 1000;
        public Func<int, double> Digital = i => 0;
    }

    /// <summary>
    /// Writes small GDF 2 recordings as GDFFile.readFile parses them, and starts the program's
    /// windows as Program.Main joins them.
    /// </summary>
    public static class App
    {
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "eeg-tests-" + Guid.NewGuid().ToString("N"));
        public static EEG.BaseWindow Window;
        /// <summary>
        /// Exceptions that event handlers let out, which a running program would report.
        /// </summary>
        public static List<Exception> Errors = new List<Exception>();

        public static Core Core { get { return Core.getCore(); } }

        public static void Start()
        {
            if (Window != null) return;
            Directory.CreateDirectory(Dir);
            Application.ThreadException += (s, e) => Errors.Add(e.Exception);
            // A dialog that nobody answers (e.g. a formula that failed to compile) would block the
            // run: one still open after two ticks is closed and counted as an error.
            List<Form> seen = new List<Form>();
            Timer watchdog = new Timer { Interval = 3000 };
            watchdog.Tick += (s, e) =>
            {
                foreach (Form f in seen.Where(f => !f.IsDisposed && f.Visible))
                {
                    Errors.Add(new Exception("dialog left open: " + f.Text));
                    f.Close();
                }
                seen = Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList();
            };
            watchdog.Start();
            Window = new EEG.BaseWindow();
            Core.registerView(new DoctorModule());
            Core.registerView(new TechnicalModule());
        }

        public static string Write(string name, int records, Channel[] channels, params float[][] events)
        {
            Directory.CreateDirectory(Dir);
            string path = Path.Combine(Dir, name);
            int ns = channels.Length;
            byte[] h = new byte[256 * (ns + 1)];
            Encoding.ASCII.GetBytes("GDF 2.10").CopyTo(h, 0);
            BitConverter.GetBytes((ushort)(ns + 1)).CopyTo(h, 184);
            BitConverter.GetBytes((long)records).CopyTo(h, 236);
            BitConverter.GetBytes(1u).CopyTo(h, 244);
            BitConverter.GetBytes(1u).CopyTo(h, 248);
            BitConverter.GetBytes((ushort)ns).CopyTo(h, 252);
            for (int i = 0; i < ns; i++)
            {
                Channel c = channels[i];
                Encoding.ASCII.GetBytes(c.Label).CopyTo(h, 256 + 16 * i);
                BitConverter.GetBytes(c.PhysMin).CopyTo(h, 256 + 104 * ns + 8 * i);
                BitConverter.GetBytes(c.PhysMax).CopyTo(h, 256 + 112 * ns + 8 * i);
                BitConverter.GetBytes(c.DigMin).CopyTo(h, 256 + 120 * ns + 8 * i);
                BitConverter.GetBytes(c.DigMax).CopyTo(h, 256 + 128 * ns + 8 * i);
                BitConverter.GetBytes(c.Spr).CopyTo(h, 256 + 216 * ns + 4 * i);
                BitConverter.GetBytes(c.Type).CopyTo(h, 256 + 220 * ns + 4 * i);
            }
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(h);
                for (int r = 0; r < records; r++)
                    foreach (Channel c in channels)
                        for (int k = 0; k < c.Spr; k++)
                        {
                            double d = c.Digital((int)(r * c.Spr + k));
                            switch (c.Type)
                            {
                                case 1: w.Write((sbyte)d); break;
                                case 3: w.Write((short)d); break;
                                case 5: w.Write((int)d); break;
                                case 16: w.Write((float)d); break;
                                default: w.Write(d); break;
                            }
                        }
                // event table: {position s, duration s, type, channel}, at the first channel's rate
                float rate = channels[0].Spr;
                w.Write((byte)3);
                w.Write(new byte[] { (byte)events.Length, 0, 0 });
                w.Write(rate);
                foreach (float[] e in events) w.Write((uint)Math.Round(e[0] * rate));
                foreach (float[] e in events) w.Write((ushort)e[2]);
                foreach (float[] e in events) w.Write((ushort)e[3]);
                foreach (float[] e in events) w.Write((uint)Math.Round(e[1] * rate));
            }
            return path;
        }

        /// <summary>
        /// A recording of sines: channel i has 5+3i Hz, amplitude 50 (digital 500).
        /// </summary>
        public static string Sines(string name, int nsig = 3, int records = 30, params float[][] events)
        {
            string[] labels = { "Fp1", "Fp2", "F3", "F4" };
            Channel[] ch = new Channel[nsig];
            for (int i = 0; i < nsig; i++)
            {
                int f = 5 + 3 * i;
                ch[i] = new Channel { Label = labels[i], Digital = k => Math.Round(500 * Math.Sin(2 * Math.PI * f * k / 64.0)) };
            }
            return Write(name, records, ch, events);
        }

        /// <summary>
        /// Opens a recording through File > Open's path.
        /// </summary>
        public static void Open(string path)
        {
            Start();
            Window.openFile(path);
        }

        /// <summary>
        /// Sends a key press (or release) to a form as Windows Forms delivers it.
        /// </summary>
        public static void Key(Form f, Keys k, bool up = false)
        {
            // a modifier key's KeyDown carries its own modifier bit, as Mono delivers it
            if (!up && k == Keys.ShiftKey) k |= Keys.Shift;
            if (!up && k == Keys.ControlKey) k |= Keys.Control;
            if (!up && k == Keys.Menu) k |= Keys.Alt;
            typeof(Control).GetMethod(up ? "OnKeyUp" : "OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(f, new object[] { new KeyEventArgs(k) });
        }

        public static void Press(Form f, Keys k)
        {
            Key(f, k);
            Key(f, k, true);
        }

        public static void Wheel(Control c, int delta)
        {
            typeof(Control).GetMethod("OnMouseWheel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.None, 0, 10, 10, delta) });
        }

        /// <summary>
        /// Adds a montage and chooses it from the doctor view's Montage menu.
        /// </summary>
        public static void Choose(DoctorView dv, Montage m)
        {
            Settings.addMontage(m);
            dv.addMontagesToMenu();
            dv.MontageStripMenuItem.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == m.Label).PerformClick();
        }

        public static DoctorView Doctor()
        {
            DoctorModule m = (DoctorModule)Core.getView("Doctor view");
            m.startView();
            Application.DoEvents();
            return m.view;
        }
    }
}
