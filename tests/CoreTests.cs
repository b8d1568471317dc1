/*
 * Checks the core library end to end on small files that the tests write themselves. GDF
 * recordings made with App.Write or App.Sines are loaded through Core, and their samples are
 * compared with values worked out by hand; files that the core writes are measured, or read back
 * with MatFileReader. Most tests go through the one shared Core, so each test first starts the app
 * or opens its own recording, and relies on test parallelization being switched off.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using core;
using csmatio.io;
using Xunit;

namespace EEG.Tests
{
    public class CoreTests
    {
        [Fact]
        public void LoadFileReadsCalibratedSamplesOfTwoTypes()
        {
            App.Start();
            string path = App.Write("types.gdf", 2, new[] {
                new Channel { Label = "A", Type = 3, Digital = i => i - 50 },
                new Channel { Label = "B", Type = 16, Spr = 32, PhysMin = 0, PhysMax = 10, DigMin = 0, DigMax = 1, Digital = i => i * 0.5 } });
            App.Core.loadFile(path);
            Signal[] s = App.Core.currentFile.getSignals();
            Assert.Equal(new[] { "A", "B" }, s.Select(x => x.label));
            // Two records of 64 samples each give 128.
            Assert.Equal(128, s[0].records.Length);
            // Channel A maps digital -1000..1000 onto -100..100, a factor of 0.1: sample 0 is
            // digital -50, giving -5, and sample 127 is 77, giving 7.7.
            Assert.Equal(-5.0f, s[0].records[0], 3);
            Assert.Equal(7.7f, s[0].records[127], 3);
            // Channel B has 32 samples per record, so 64 in total, and maps digital 0..1 onto
            // 0..10, a factor of 10: sample 63 is digital 31.5, giving 315.
            Assert.Equal(64, s[1].records.Length);
            Assert.Equal(315f, s[1].records[63], 3);
        }

        [Fact]
        public void OpeningAnotherRecordingClosesTheSignalStreams()
        {
            App.Open(App.Sines("first.gdf", 2, 5));
            Signal old = App.Core.currentFile.getSignals()[0];
            App.Open(App.Sines("second.gdf", 2, 5));
            // Each of the three record views of the old signal must have its own file stream
            // closed once the second recording replaces the first.
            Assert.False(old.records.fileStream.CanRead);
            Assert.False(old.origRecord.records.fileStream.CanRead);
            Assert.False(old.fftRecord.records.fileStream.CanRead);
        }

        [Fact]
        public void MontageFormulaComputesThroughTheRuntimeCompiler()
        {
            App.Open(App.Sines("formula.gdf"));
            MontageSignal ms = new MontageSignal(1, 99, "( {s:Fp1} + {s:Fp2} ) / 2 - {s:F3}", "mix");
            ms.montage = App.Core.activeMontage;
            ms.calculateSignal(ms.id);
            Signal[] s = App.Core.currentFile.getSignals();
            // Every 7th sample of the first 200 must match the formula worked out by hand from the
            // Fp1, Fp2 and F3 records, to 3 decimal places.
            for (int i = 0; i < 200; i += 7)
                Assert.Equal((s[0].records[i] + s[1].records[i]) / 2 - s[2].records[i], ms.signal.records[i], 3);
            Assert.Equal(99, ms.signal.ID);
        }
        [Fact]
        public void RecordArithmeticWritesARecordOfItsOwn()
        {
            App.Open(App.Sines("arithmetic.gdf", 2, 5));
            Signal[] s = App.Core.currentFile.getSignals();
            SignalRecords a = s[0].records, b = s[1].records;
            // Each operator must give a new SignalRecords, checked at samples 1, 38, 75 and so on
            // up to 297 against the same arithmetic on single values; the recording holds 5
            // records of 64 samples, which is 320.
            SignalRecords[] r = { a + b, a - b, -a, a * b, a * 2f, a / 4f };
            for (int i = 1; i < 300; i += 37)
            {
                float[] expected = { a[i] + b[i], a[i] - b[i], -a[i], a[i] * b[i], a[i] * 2f, a[i] / 4f };
                Assert.Equal(expected, r.Select(x => x[i]));
            }
            // a composite without members, and a channel that is not one of its members
            Assert.Equal(0u, new ModularSignal().getDataLength());
            Assert.False(new ModularSignal(s[0]).RemoveSignal(2));
        }

        [Fact]
        public void IntervalsTablesAndColourListsKeepTheirData()
        {
            SignalInterval si = new SignalInterval();
            si.AddInterval(2, 5);
            // The second interval starts where the first does and reaches further, and afterwards
            // the whole of 2..8 must count as covered.
            si.AddInterval(2, 8);
            Assert.True(si.ContentInterval(2, 8));

            string path = Path.Combine(App.Dir, "table.bin");
            Directory.CreateDirectory(App.Dir);
            GeneralBinaryFile f = new GeneralBinaryFile(path, new[] { new GeneralBinaryFileHeader("n", GeneralBinaryFile.ColumnTyp.INT), new GeneralBinaryFileHeader("s", GeneralBinaryFile.ColumnTyp.STRING) }, GeneralBinaryFile.GeneralFileAccess.Write);
            f.AddRow(f.GenerateItem());
            f.Save();
            f.Close();
            // column count, two names, then 0 and ""
            Assert.Equal(4 + 2 + 2 + 4 + 1, new FileInfo(path).Length);

            EventColorList colours = new EventColorList();
            EventColor first = new EventColor(1, 2, 3), second = new EventColor(4, 5, 6);
            colours.Add(first);
            ListChangedType change = ListChangedType.Reset;
            colours.ListChanged += (o, e) => change = e.ListChangedType;
            // change starts as Reset, so the assert below fails if replacing an item through the
            // indexer raises no ItemChanged event.
            colours[0] = second;
            Assert.Same(second, ((IList)colours)[0]);
            Assert.Equal(new[] { second }, colours.List);
            Assert.Equal(ListChangedType.ItemChanged, change);
        }

        [Fact]
        public void MatFileHoldsTheDoublesOfEachMatrix()
        {
            string path = Path.Combine(App.Dir, "export.mat");
            Directory.CreateDirectory(App.Dir);
            Matfile f = new Matfile(path);
            f.Open();
            f.WriteHeader();
            f.WriteMatrix("vec", new[] { 1.5, -2.25, 1e10 });
            f.WriteMatrix("m", new[] { new[] { 1.5, 2, 3 }, new[] { 4, 5, 6.75 } });
            f.Close();
            MatFileReader r = new MatFileReader(path);
            Assert.Equal(new[] { "vec", "m" }, r.Data.Select(m => m.Name));
            // The three-element vector is read back as a 3 by 1 column, and the two jagged rows as
            // a 2 by 3 matrix in the row order given.
            Assert.Equal(new double[,] { { 1.5 }, { -2.25 }, { 1e10 } }, (double[,])r.Data[0].convertToArray(3, 1));
            Assert.Equal(new double[,] { { 1.5, 2, 3 }, { 4, 5, 6.75 } }, (double[,])r.Data[1].convertToArray(2, 3));
            // Elements of a level-5 MAT file are padded to 8 bytes after the 128-byte header, so
            // the whole length must be a multiple of 8.
            Assert.Equal(0, new FileInfo(path).Length % 8);
        }
    }
}
