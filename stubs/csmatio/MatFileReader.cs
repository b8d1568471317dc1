// Stand-in for the csmatio MAT-file reader (not served): reads the uncompressed numeric matrices
// of a level-5 MAT file into Data. Other element kinds are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using csmatio.types;

namespace csmatio.io
{
    public class MatFileReader
    {
        private const int miINT8 = 1, miUINT8 = 2, miINT16 = 3, miUINT16 = 4, miINT32 = 5, miUINT32 = 6,
            miSINGLE = 7, miDOUBLE = 9, miINT64 = 12, miUINT64 = 13, miMATRIX = 14;

        public List<MLArray> Data = new List<MLArray>();

        public MatFileReader(string path)
        {
            using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
            {
                r.BaseStream.Position = 128;
                while (r.BaseStream.Length - r.BaseStream.Position >= 8)
                {
                    int type, size;
                    byte[] data = readElement(r, out type, out size);
                    // Compressed elements and every other top-level element are dropped here,
                    // whereas csmatio inflates compressed matrices and reads them as well.
                    if (type == miMATRIX) Data.Add(readMatrix(new BinaryReader(new MemoryStream(data))));
                }
            }
        }

        /// <summary>
        /// Reads one tagged element (normal or small format) and its padding to 8 bytes.
        /// </summary>
        private static byte[] readElement(BinaryReader r, out int type, out int size)
        {
            uint first = r.ReadUInt32();
            if ((first >> 16) != 0)
            {
                type = (int)(first & 0xffff);
                size = (int)(first >> 16);
                byte[] small = r.ReadBytes(4);
                Array.Resize(ref small, size);
                return small;
            }
            type = (int)first;
            size = r.ReadInt32();
            byte[] data = r.ReadBytes(size);
            if (size % 8 != 0) r.ReadBytes(8 - size % 8);
            return data;
        }

        private static MLArray readMatrix(BinaryReader r)
        {
            int type, size;
            // The array flags are read and ignored, so every matrix comes back as doubles in an
            // MLNumericArray and an imaginary part is never read, whereas csmatio builds an array
            // class that matches the flags.
            readElement(r, out type, out size);
            byte[] dimBytes = readElement(r, out type, out size);
            int[] dims = new int[size / 4];
            for (int i = 0; i < dims.Length; i++) dims[i] = BitConverter.ToInt32(dimBytes, 4 * i);
            string name = System.Text.Encoding.ASCII.GetString(readElement(r, out type, out size));
            byte[] values = readElement(r, out type, out size);
            int width = sizeOf(type);
            double[] real = new double[width == 0 ? 0 : size / width];
            for (int i = 0; i < real.Length; i++) real[i] = toDouble(values, type, i * width);
            return new MLNumericArray(name, dims, real);
        }

        private static int sizeOf(int type)
        {
            switch (type)
            {
                case miINT8: case miUINT8: return 1;
                case miINT16: case miUINT16: return 2;
                case miINT32: case miUINT32: case miSINGLE: return 4;
                case miDOUBLE: case miINT64: case miUINT64: return 8;
                default: return 0;
            }
        }

        private static double toDouble(byte[] b, int type, int o)
        {
            switch (type)
            {
                case miINT8: return (sbyte)b[o];
                case miUINT8: return b[o];
                case miINT16: return BitConverter.ToInt16(b, o);
                case miUINT16: return BitConverter.ToUInt16(b, o);
                case miINT32: return BitConverter.ToInt32(b, o);
                case miUINT32: return BitConverter.ToUInt32(b, o);
                case miSINGLE: return BitConverter.ToSingle(b, o);
                case miINT64: return BitConverter.ToInt64(b, o);
                case miUINT64: return BitConverter.ToUInt64(b, o);
                default: return BitConverter.ToDouble(b, o);
            }
        }
    }
}
