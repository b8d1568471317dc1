using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace core
{
    /// <summary>
    /// One channel of a recording: the header fields read from the GDF file and the samples, kept
    /// in temporary files (records, the unfiltered copy origRecord and the filter output
    /// fftRecord). While loading, the byte conversions work on the raw GDF sample type; once the
    /// state is INTERNAL they work on the 4-byte floats of the temporary files.
    /// </summary>
    public class Signal
    {
        public enum SignalRecordState { RAW, INTERNAL }

        protected SignalRecords int_records;
        protected float _ampScale = 1;
        protected int _ID;
        private float _normalizeAmp = 0.01f;
        private int _osa;
        private string _label = "";
        private double? median;

        public string typeOfTransducer;
        public string physicalDimension;
        public ushort physicalDimensionCode;
        public double physicalMinimum;
        public double physicalMaximum;
        public double digitalMinimum;
        public double digitalMaximum;
        public float Lowpas;
        public float Highpas;
        public float Notch;
        public uint SamplesPerRecord;
        public uint typeOfData;
        public uint numberOfSamples;
        public int length;

        public SignalReader origRecord;
        public SignalReader fftRecord;
        public SignalRecordState RecordState = SignalRecordState.RAW;

        public bool active = true;
        public double panelVyska;
        public Color signalColor = CONSTANT.DefaultSignalTraceColor;

        public Signal()
        {
        }

        public string label
        {
            get { return _label; }
            set { _label = (value ?? "").TrimEnd('\0', ' '); }
        }

        public virtual float ampScale
        {
            get { return _ampScale; }
            set { _ampScale = value; }
        }

        public virtual float normalizeAmp
        {
            get { return _normalizeAmp; }
            set { _normalizeAmp = value; }
        }

        public virtual SignalRecords records
        {
            get { return int_records; }
            set { int_records = value; }
        }

        public virtual int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public virtual int osa
        {
            get { return _osa; }
            set { _osa = value; }
        }

        /// <summary>
        /// Gives the signal its temporary files: the path itself for records, and two files
        /// beside it for the unfiltered copy and the filter output.
        /// </summary>
        public string FileName
        {
            set
            {
                string stem = value.Substring(0, value.Length - 4);
                records.tmpStream = new FileStream(value, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                origRecord = new SignalReader(this);
                origRecord.records.tmpStream = new FileStream(stem + "_orig.tmp", FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                fftRecord = new SignalReader(this);
                fftRecord.records.tmpStream = new FileStream(stem + "_fft.tmp", FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            }
        }

        /// <summary>
        /// Closes the temporary files of the signal.
        /// </summary>
        public void closeRecords()
        {
            foreach (SignalRecords r in new SignalRecords[] { records, origRecord == null ? null : origRecord.records, fftRecord == null ? null : fftRecord.records })
            {
                if (r != null && r.fileStream != null) r.fileStream.Close();
            }
        }

        /// <summary>
        /// Bytes of one sample: the GDF type's size while loading, 4 (float) once INTERNAL.
        /// </summary>
        public uint getDataLength()
        {
            if (RecordState == SignalRecordState.INTERNAL) return 4;
            switch (typeOfData)
            {
                case 1: case 2: return 1;
                case 3: case 4: return 2;
                case 5: case 6: case 16: return 4;
                case 7: case 8: case 17: return 8;
                default: return 4;
            }
        }

        /// <summary>
        /// Physical value of one sample. Raw GDF samples are calibrated with the physical and
        /// digital ranges; the floats of the temporary files are already physical.
        /// </summary>
        public float getValueFromByteArray(byte[] b)
        {
            if (RecordState == SignalRecordState.INTERNAL) return BitConverter.ToSingle(b, 0);
            double d;
            switch (typeOfData)
            {
                case 1: d = (sbyte)b[0]; break;
                case 2: d = b[0]; break;
                case 3: d = BitConverter.ToInt16(b, 0); break;
                case 4: d = BitConverter.ToUInt16(b, 0); break;
                case 5: d = BitConverter.ToInt32(b, 0); break;
                case 6: d = BitConverter.ToUInt32(b, 0); break;
                case 7: d = BitConverter.ToInt64(b, 0); break;
                case 8: d = BitConverter.ToUInt64(b, 0); break;
                case 17: d = BitConverter.ToDouble(b, 0); break;
                default: d = BitConverter.ToSingle(b, 0); break;
            }
            if (digitalMaximum == digitalMinimum) return (float)d;
            return (float)(physicalMinimum + (d - digitalMinimum) * (physicalMaximum - physicalMinimum) / (digitalMaximum - digitalMinimum));
        }

        public byte[] getByteArrayFromValue(float value)
        {
            return BitConverter.GetBytes(value);
        }

        public SignalRecords getValues()
        {
            return records;
        }

        /// <summary>
        /// The correction that centres the trace on its axis: records[i, true] adds it to every
        /// sample, so it is the negated median of the samples.
        /// </summary>
        public double Median
        {
            get
            {
                if (median == null) median = MedianOf(0, records == null ? 0 : records.Length);
                return median.Value;
            }
        }

        /// <summary>
        /// The same correction for the samples from..to-1 alone, e.g. the shown part of a
        /// filtered trace.
        /// </summary>
        public double MedianOf(int from, int to)
        {
            int n = Math.Max(0, to - from);
            float[] values = new float[n];
            for (int i = 0; i < n; i++) values[i] = records[from + i];
            Array.Sort(values);
            return n == 0 ? 0 : -values[n / 2];
        }

        /// <summary>
        /// The median is computed again when it is next read.
        /// </summary>
        public void recalculateMedian()
        {
            median = null;
        }

        private static ModularSignal combine(Signal a, float ca, Signal b, float cb)
        {
            ModularSignal ms = new ModularSignal();
            ms.AddSignal(a, 1, ca);
            if (b != null) ms.AddSignal(b, 1, cb);
            ms.SamplesPerRecord = a.SamplesPerRecord;
            ms.numberOfSamples = Math.Max(a.numberOfSamples, b == null ? 0 : b.numberOfSamples);
            return ms;
        }

        public static ModularSignal operator +(Signal a, Signal b) { return combine(a, 1, b, 1); }
        public static ModularSignal operator -(Signal a, Signal b) { return combine(a, 1, b, -1); }
        public static ModularSignal operator -(Signal a) { return combine(a, -1, null, 0); }
        public static ModularSignal operator *(Signal a, double c) { return combine(a, (float)c, null, 0); }
        public static ModularSignal operator *(double c, Signal a) { return combine(a, (float)c, null, 0); }
        public static ModularSignal operator /(Signal a, double c) { return combine(a, (float)(1 / c), null, 0); }
    }
}
