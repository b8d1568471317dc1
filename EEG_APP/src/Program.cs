/*
 * Starts the Windows Forms application by building the main window, registering a doctor view and
 * a technical view with the Core, opening up to two signal files that exist on disk, and running
 * the message loop. The test routines and RandomNumber are not called from Main.
 */
using System;
using System.IO;
using System.Windows.Forms;

using core;

using EEG;
using doctor_ui;
using technical_ui;

namespace EEG_APP
{
    /// <summary>
    /// Entry point starts Windows Forms; MatfileExportTest and SignalIntervalTest are separate test
    /// routines that run only when called.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main()
        {
            Application.EnableVisualStyles();
            // Windows Forms requires this call before any window is created, so it must stay ahead
            // of the BaseWindow construction.
            Application.SetCompatibleTextRenderingDefault(false);
            BaseWindow w = new EEG.BaseWindow();

            //naplneni Core a UI
            Core c = Core.getCore();
            c.registerView(new DoctorModule());
            c.registerView(new TechnicalModule());
            string filepath = "D:/alenka/GDF/test_datovejch_typu/sig_double.gdf";
            // A missing file is skipped without error; if both exist, both are opened in this
            // order.
            if(File.Exists(filepath))
                w.openFile(filepath);
            filepath = "C:/Skola/DP/eeg_app/P26_10_1_spike.GDF";
            if (File.Exists(filepath))
                w.openFile(filepath);
            // Blocks until the window closes, after which Main returns 0 as the exit code.
            Application.Run(w);
            
            return 0;
        }

        [STAThread]
        private static int MatfileExportTest()
        {
            Matfile f = new Matfile("C:/Users/Evnerex/Documents/MATLAB/export_test.mat");
            // Holds 7, 6, then ten 5s.
            double[] dummy = new double[12];
            dummy[0] = 7;
            dummy[1] = 6;
            dummy[2] = 5;
            dummy[3] = 5;
            dummy[4] = 5;
            dummy[5] = 5;
            dummy[6] = 5;
            dummy[7] = 5;
            dummy[8] = 5;
            dummy[9] = 5;
            dummy[10] = 5;
            dummy[11] = 5;
            f.Open();
            f.WriteHeader();
            f.WriteMatrix("aaaabbbb", dummy);
            f.Close();
            
            return 0;
        }
        [STAThread]
        private static int SignalIntervalTest()
        {
            SignalInterval si = new SignalInterval();
            si.AddInterval(6, 7);
            // Printing after each call shows how the adjacent (2,5) and overlapping (3,8)
            // intervals are stored.
            Console.WriteLine(si);
            si.AddInterval(1, 2);
            Console.WriteLine(si);
            si.AddInterval(2, 5);
            Console.WriteLine(si);
            si.AddInterval(3, 8);
            Console.WriteLine(si);
            return 0;
        }
        private static int RandomNumber(int min, int max)
        {
            Random random = new Random();

            // The upper bound is exclusive, so (1, 3) yields 1 or 2.
            return random.Next(min, max);
        }
    }
}
