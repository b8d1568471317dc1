using System;
using System.IO;
using System.Linq;
using core;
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
            Assert.Equal(128, s[0].records.Length);
            Assert.Equal(-5.0f, s[0].records[0], 3);
            Assert.Equal(7.7f, s[0].records[127], 3);
            Assert.Equal(64, s[1].records.Length);
            Assert.Equal(315f, s[1].records[63], 3);
        }

        [Fact]
        public void OpeningAnotherRecordingClosesTheSignalStreams()
        {
            App.Open(App.Sines("first.gdf", 2, 5));
            Signal old = App.Core.currentFile.getSignals()[0];
            App.Open(App.Sines("second.gdf", 2, 5));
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
            for (int i = 0; i < 200; i += 7)
                Assert.Equal((s[0].records[i] + s[1].records[i]) / 2 - s[2].records[i], ms.signal.records[i], 3);
            Assert.Equal(99, ms.signal.ID);
        }
    }
}
