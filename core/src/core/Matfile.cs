/*
 * Writes numeric arrays into a level 5 MAT-file and reads such a file back with the csmatio
 * library. Writing needs this order: Open creates the file and its BinaryWriter, WriteHeader
 * writes the 128-byte header, each WriteMatrix writes one miMATRIX element, then Close releases
 * both. Each element is a type-and-length tag followed by array flags, dimensions, name and double
 * data. Every subelement has its own 8-byte tag built from DataTypeflag codes and DataTypeLength
 * byte sizes. readFile loads a file through MatFileReader behind a loading window, and the
 * ReadByteArrayFromFile helpers read raw bytes through a cached 20 KiB window.
 */
using System;
using System.IO;
using csmatio.types;

namespace core {
    public class Matfile {
        private enum mClassTypes { mxCELL_CLASS, mxSTRUCT_CLASS, mxOBJECT_CLASS, mxCHAR_CLASS, mxSPARSE_CLASS, mxDOUBLE_CLASS, mxSINGLE_CLASS, mxINT8_CLASS, mxUINT8_CLASS, mxINT16_CLASS }
        private enum mDataTypes { miINT8, miUINT8, miINT16, miUINT16, miINT32, miUINT32, miSINGLE, miDOUBLE, miINT64, miUINT64, miMATRIX, miCOMPRESSED, miUTF8, miUTF16, miUTF32 }
        private enum mFlags { complex, global, logical }

        private string p;
        private Core core;
        private MyLoadingWindow loadingWindow;

        /// <summary>
        /// File offset of the first byte held in binary_buffer; together with buffer_length it
        /// bounds the cached window.
        /// </summary>
        private uint buffer_start;

        private string _filePath = "";
        private FileStream stream = null;
        private BinaryWriter writter = null;
        private bool writtingInProgress = false;
        /// <summary>
        /// Size of the read cache, 20 * 1024 = 20480 bytes.
        /// </summary>
        private int buffer_length = 20 * 1024;
        private byte[] binary_buffer;

        public Matfile(string filePath) {
            _filePath = filePath;
            core = Core.getCore();
        }

        /// <summary>
        /// Closes the writer if a write is still open when the object is collected. Close does
        /// nothing when no write is in progress.
        /// </summary>
        ~Matfile() {
            this.Close();
        }

        public string filePath {
            get {
                return _filePath;
            }
            set {
                _filePath = value;
            }
        }


        /// <summary>
        /// Needs Open first. The text is cut or zero-padded to exactly 116 bytes, each character
        /// kept as its low byte. With the 8 zero bytes, 2 version bytes and 2 endian bytes, the
        /// header comes to 116 + 8 + 2 + 2 = 128 bytes.
        /// </summary>
        public void WriteHeader() {
            byte[] desctiptive_header = new byte[116];
            string desctiptive_text = "MATLAB 5.0 MAT-file, Aplication: Alenka Signal Browser, Created on: " + DateTime.Now.ToString();
            desctiptive_header = convertToByteArr(desctiptive_text.ToCharArray(), desctiptive_header.Length);
            writter.Write(desctiptive_header);

            // padding of the whole desctiptive part
            byte[] desc_padding = new byte[8];
            writter.Write(desc_padding);

            // version of MAT-file definition (always uses the same)
            byte[] version = new byte[2];
            version[0] = 0;
            version[1] = 1;
            writter.Write(version);

            // filling endian information (always uses the same)
            string endian = "IM"; // small endian - to match .NET settings !!!
            writter.Write(convertToByteArr(endian.ToCharArray(), 2));

        }

        /// <summary>
        /// All numbers have to be double because of descrepancies in MATLAB!!!
        /// </summary>
        /// <param name="name"></param>
        /// <param name="matrix"></param>
        public void WriteMatrix(string name, double[] matrix) {
            // The element tag holds the miMATRIX type code, then the byte count of everything
            // after the tag, which dataLength adds up from the four subelements.
            writter.Write(convertToByteArr(DataTypeflag(mDataTypes.miMATRIX), 4));

            // Example: name "x" and three values give 16 (flags) + 8 + 8 (dimensions tag and two
            // ints) + 8 + 8 (name tag and one padded block) + 8 + 24 (data tag and 3 × 8 bytes) =
            // 80. DataTypeLength returns 4 for miINT32 and miUINT32, so each "+ 4" line makes an
            // 8-byte tag.
            int dataLength = 0;
            // length of flags
            dataLength += 8 * 2;
            // length of matrix dimension flags
            dataLength += DataTypeLength(mDataTypes.miINT32) + 4;
            dataLength += DataTypeLength(mDataTypes.miINT32) * 2;
            // length of matrix name, padded to 8 bytes
            dataLength += DataTypeLength(mDataTypes.miINT32) + 4;
            // Rounds up to whole 8-byte blocks by integer division: 1 to 8 characters give 8, 9
            // give 16, and an empty name gives 0.
            dataLength += (name.Length + 7) / 8 * 8;
            // length of matrix
            dataLength += DataTypeLength(mDataTypes.miUINT32) + 4;
            dataLength += matrix.Length * DataTypeLength(mDataTypes.miDOUBLE);

            Console.WriteLine("delka dat: " + dataLength);
            writter.Write(convertToByteArr(dataLength, 4));


            // The one-dimensional array is written as a column with dimensions length × 1 and the
            // global flag set.
            WriteMatrixFlags(mClassTypes.mxDOUBLE_CLASS, new mFlags[] { mFlags.global });
            WriteMatrixDimensionArray(new int[] { matrix.Length, 1 });
            WriteMatrixName(name);
            WriteMatrixArray(matrix);
        }

        /// <summary>
        /// All numbers have to be double because of descrepancies in MATLAB!!!
        /// </summary>
        /// <param name="name"></param>
        /// <param name="matrix"></param>
        public void WriteMatrix(string name, double[][] matrix) {
            // Rows are matrix.Length and columns are matrix[0].Length. Every row must have at
            // least as many entries as row 0: a shorter row throws in the copy loop, and extra
            // entries are left out. An empty outer array throws at matrix[0].
            writter.Write(convertToByteArr(DataTypeflag(mDataTypes.miMATRIX), 4));

            int dataLength = 0;
            // length of flags
            dataLength += 8 * 2;
            // length of matrix dimension flags
            dataLength += DataTypeLength(mDataTypes.miINT32) + 4;
            dataLength += 2 * DataTypeLength(mDataTypes.miINT32);
            // length of matrix name, padded to 8 bytes
            dataLength += DataTypeLength(mDataTypes.miINT32) + 4;
            dataLength += (name.Length + 7) / 8 * 8;
            // length of matrix: one 8-byte tag (type plus byte count) and all the values
            dataLength += 8;
            dataLength += matrix.Length * matrix[0].Length * DataTypeLength(mDataTypes.miDOUBLE);

            Console.WriteLine("delka dat: " + dataLength);
            writter.Write(convertToByteArr(dataLength, 4));

            WriteMatrixFlags(mClassTypes.mxDOUBLE_CLASS, new mFlags[] { mFlags.global });
            WriteMatrixDimensionArray(new int[] { matrix.Length, matrix[0].Length });
            WriteMatrixName(name);
            // The values go into one data subelement, column by column as MAT files keep them.
            double[] values = new double[matrix.Length * matrix[0].Length];
            // Example: with 2 rows and 3 columns, matrix[1][2] lands at 2 * 2 + 1 = 5, the last
            // slot.
            for (int i = 0; i < matrix.Length; i++)
                for (int j = 0; j < matrix[0].Length; j++)
                    values[j * matrix.Length + i] = matrix[i][j];
            WriteMatrixArray(values);
        }


        /// <summary>
        /// Writes a 16-byte subelement: a miUINT32 tag with length 8, then two zero bytes, the
        /// flags byte, the class byte and four zero bytes.
        /// </summary>
        private void WriteMatrixFlags(mClassTypes type, mFlags[] flags) {
            writter.Write(convertToByteArr(DataTypeflag(mDataTypes.miUINT32), 4));
            writter.Write(convertToByteArr(8, 4));

            byte[] reserved1 = new byte[2];
            byte[] reserved2 = new byte[4];

            writter.Write(reserved1);

            byte[] flag = new byte[1];
            byte arrayFlags = 0;
            // Flags are combined by adding their FlagPosition values, so global alone gives 4, and
            // a flag listed twice adds its value twice.
            foreach (mFlags f in flags) {
                arrayFlags += FlagPosition(f);
            }
            flag[0] = arrayFlags;
            writter.Write(flag);

            writter.Write(ClassTypeflag(type));

            writter.Write(reserved2);

        }

        /// <summary>
        /// Each dimension is a 4-byte int and the byte count is 4 per dimension. Two dimensions
        /// fill exactly 8 bytes, so no padding follows.
        /// </summary>
        private void WriteMatrixDimensionArray(int[] dimensions) {
            writter.Write(convertToByteArr(DataTypeflag(mDataTypes.miINT32), 4));
            writter.Write(convertToByteArr(dimensions.Length * DataTypeLength(mDataTypes.miINT32), 4));

            foreach (int d in dimensions) {
                writter.Write(convertToByteArr(d, 4));
            }

        }

        private void WriteMatrixName(string name) {
            char[] nameArr = name.ToCharArray();

            writter.Write(convertToByteArr(DataTypeflag(mDataTypes.miINT8), 4));
            // The name length is its character count. Each character is stored as one byte, so
            // characters above 255 lose their high bits; zeros pad the name to 8 bytes.
            writter.Write(convertToByteArr(nameArr.Length, 4));
            writter.Write(convertToByteArr(nameArr, (nameArr.Length + 7) / 8 * 8));

        }

        /// <summary>
        /// The tag carries the miDOUBLE code and 8 bytes per value. Every value is then written as
        /// the 8 bytes BitConverter gives, in the machine's byte order, and also printed to the
        /// console. An empty array writes only the tag.
        /// </summary>
        private void WriteMatrixArray(double[] matrixRow) {
            writter.Write(convertToByteArr(DataTypeflag(mDataTypes.miDOUBLE), 4));

                Console.WriteLine("matrixRow.Length" + matrixRow.Length);
                Console.WriteLine("DataTypeLength(mDataTypes.miDOUBLE)" + DataTypeLength(mDataTypes.miDOUBLE));
            writter.Write(convertToByteArr(matrixRow.Length * DataTypeLength(mDataTypes.miDOUBLE), 4));
            foreach(double value in matrixRow) {
                Console.WriteLine("value" + value);
                writter.Write(convertToByteArr(value, DataTypeLength(mDataTypes.miDOUBLE)));
            }

        }

        /// <summary>
        /// FileMode.Create replaces any file already at filePath. The flag set here tells Close
        /// that the writer and stream exist.
        /// </summary>
        public void Open() {
            stream = new FileStream(filePath, FileMode.Create);
            writter = new BinaryWriter(stream);
            writtingInProgress = true;

        }

        /// <summary>
        /// Closes the writer before its stream. Once the flag is cleared, a second Close does
        /// nothing.
        /// </summary>
        public void Close() {
            if (writtingInProgress) {
                writter.Close();
                stream.Close();
            }

            writtingInProgress = false;
        }

        /// <summary>
        /// Progress runs on a scale of 100: 80 once MatFileReader has parsed the file, then 20
        /// split over the arrays by integer division. For example, 3 arrays give 6 each and stop at
        /// 98, and more than 20 arrays give 0 each. Exceptions from reading reach the caller after
        /// the window is closed.
        /// </summary>
        public void readFile() {

            loadingWindow = new MyLoadingWindow();
            loadingWindow.setProgressText("Loading file headers");
            loadingWindow.Show();

            loadingWindow.setProgressBarControls(100);

            try {
                csmatio.io.MatFileReader mr = new csmatio.io.MatFileReader(filePath);

                loadingWindow.addToProgressBar(80);


                int perItem;

                if (mr.Data.Count > 0) perItem = 20 / mr.Data.Count;
                else perItem = 20;

                foreach (MLArray m in mr.Data) {
                    // Only the first two dimensions are passed to convertToArray.
                    Object o = m.convertToArray(m.Dimensions[0], m.Dimensions[1]);
                    loadingWindow.addToProgressBar(perItem);
                }
            } finally {
                // also when the file can't be read
                loadingWindow.Close();
                loadingWindow = null;
            }
        }


        #region help functions

        /// <summary>
        /// Copies exactly numberOfBytes bytes, each character becoming its low byte. Longer input
        /// is cut and shorter input is padded with zeros.
        /// </summary>
        private static byte[] convertToByteArr(char[] c, int numberOfBytes) {
            byte[] output = new byte[numberOfBytes];
            for (int stringIndex = 0; stringIndex < numberOfBytes; stringIndex++) {
                if (stringIndex < c.Length)
                    output[stringIndex] = (byte)c[stringIndex];
                else
                    output[stringIndex] = 0;
            }
            return output;
        }

        /// <summary>
        /// BitConverter gives 4 bytes for an int, in the machine's byte order, and the first
        /// numberOfBytes are kept. A count of 4 keeps the whole value; a count above 4 throws
        /// IndexOutOfRangeException.
        /// </summary>
        private byte[] convertToByteArr(int whatToConvert, int numberOfBytes) {
            byte[] whatToConvertArr = null;
            whatToConvertArr = BitConverter.GetBytes(whatToConvert);
            byte[] outputArr = new byte[numberOfBytes];

            int i;
            for (i = 0; i < outputArr.Length; i++)
                outputArr[i] = whatToConvertArr[i];

            return outputArr;
        }

        /// <summary>
        /// Same as the int version, working on the 8 bytes of a double.
        /// </summary>
        private byte[] convertToByteArr(double whatToConvert, int numberOfBytes) {
            byte[] whatToConvertArr = null;
            whatToConvertArr = BitConverter.GetBytes(whatToConvert);
            byte[] outputArr = new byte[numberOfBytes];

            int i;
            for (i = 0; i < outputArr.Length; i++)
                outputArr[i] = whatToConvertArr[i];

            return outputArr;
        }

        /// <summary>
        /// Fills the caller's array with output.Length bytes read from the file at start, and
        /// returns that same array.
        /// </summary>
        private byte[] splitArray(byte[] output, uint start) {
            byte[] all = ReadByteArrayFromFile((int)start, output.Length);
            for (int i = 0; i < output.Length; i++)
                output[i] = all[i];

            return output;
        }

        /// <summary>
        /// Like splitArray, but each byte becomes one char with a value from 0 to 255.
        /// </summary>
        private char[] splitCharArray(char[] output, int start) {
            byte[] all = ReadByteArrayFromFile(start, output.Length);
            for (int i = 0; i < output.Length; i++)
                output[i] = (char)all[i];

            return output;
        }

        /// <summary>
        /// The cache is reloaded when it is empty, when start lies before it, or when start is
        /// within length + 10 bytes of its end. Example: with buffer_start 0 and length 4, any
        /// start of 20466 or more rereads 20480 bytes beginning at start. Each reload opens and
        /// closes the file. Near the end of the file ReadBytes returns fewer bytes, and the rest of
        /// the cache stays zero. The requested bytes are then copied from offset start -
        /// buffer_start.
        /// </summary>
        public byte[] ReadByteArrayFromFile(string FileName, uint start, uint length) {

            byte[] output = new byte[length];

            if (start < buffer_start || start >= buffer_start + buffer_length - 10 - length || binary_buffer == null) {
                FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);

                byte[] all = new byte[buffer_length];

                br.BaseStream.Position = start;
                all = br.ReadBytes(buffer_length);

                binary_buffer = new byte[buffer_length];
                Array.Copy(all, binary_buffer, all.Length);

                buffer_start = start;

                br.Close();
                fs.Close();

            }

            Array.Copy(binary_buffer, start - buffer_start, output, 0, output.Length);

            return output;
        }

        private byte[] ReadByteArrayFromFile(UInt32 start, UInt32 length) {
            return ReadByteArrayFromFile(_filePath, start, length);
        }

        /// <summary>
        /// Reads from _filePath; casting to uint turns a negative value into a large one.
        /// </summary>
        private byte[] ReadByteArrayFromFile(int start, int length) {
            return ReadByteArrayFromFile(_filePath, (uint)start, (uint)length);
        }

        private byte[] ReadByteArrayFromFile(string FileName, int start, int length) {
            return ReadByteArrayFromFile(_filePath, (uint)start, (uint)length);
        }

        /// <summary>
        /// Reads in steps of at most 100 bytes until Read returns 0. That happens at end of stream,
        /// or once the buffer is full because the requested count then becomes 0, so data past the
        /// buffer stays unread and the total can be below the buffer length.
        /// </summary>
        public static int ReadAllBytesFromStream(Stream stream, byte[] buffer) {
            int offset = 0;
            int totalCount = 0;

            while (true) {
                int bytesRead = stream.Read(buffer, offset, Math.Min(100, buffer.Length - offset));
                if (bytesRead == 0) {
                    break;
                }
                offset += bytesRead;
                totalCount += bytesRead;
            }
            return totalCount;
        }

        /// <summary>
        /// Maps each class enum value to the byte written as the class in WriteMatrixFlags; a value
        /// without a case gives 0.
        /// </summary>
        private byte ClassTypeflag(mClassTypes type) {
            byte retVal = 0;

            switch (type) {
                case mClassTypes.mxCELL_CLASS:
                    retVal = 1;
                    break;
                case mClassTypes.mxSTRUCT_CLASS:
                    retVal = 2;
                    break;
                case mClassTypes.mxOBJECT_CLASS:
                    retVal = 3;
                    break;
                case mClassTypes.mxCHAR_CLASS:
                    retVal = 4;
                    break;
                case mClassTypes.mxSPARSE_CLASS:
                    retVal = 5;
                    break;
                case mClassTypes.mxDOUBLE_CLASS:
                    retVal = 6;
                    break;
                case mClassTypes.mxSINGLE_CLASS:
                    retVal = 7;
                    break;
                case mClassTypes.mxINT8_CLASS:
                    retVal = 8;
                    break;
                case mClassTypes.mxUINT8_CLASS:
                    retVal = 9;
                    break;
                case mClassTypes.mxINT16_CLASS:
                    retVal = 16;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Maps each data type to the code written in the first 4 bytes of an element tag.
        /// </summary>
        private int DataTypeflag(mDataTypes type) {
            int retVal = 0;

            switch (type) {
                case mDataTypes.miINT8:
                    retVal = 1;
                    break;
                case mDataTypes.miUINT8:
                    retVal = 2;
                    break;
                case mDataTypes.miINT16:
                    retVal = 3;
                    break;
                case mDataTypes.miUINT16:
                    retVal = 4;
                    break;
                case mDataTypes.miINT32:
                    retVal = 5;
                    break;
                case mDataTypes.miUINT32:
                    retVal = 6;
                    break;
                case mDataTypes.miSINGLE:
                    retVal = 7;
                    break;
                case mDataTypes.miDOUBLE:
                    retVal = 9;
                    break;
                case mDataTypes.miINT64:
                    retVal = 12;
                    break;
                case mDataTypes.miUINT64:
                    retVal = 13;
                    break;
                case mDataTypes.miMATRIX:
                    retVal = 14;
                    break;
                case mDataTypes.miCOMPRESSED:
                    retVal = 15;
                    break;
                case mDataTypes.miUTF8:
                    retVal = 16;
                    break;
                case mDataTypes.miUTF16:
                    retVal = 17;
                    break;
                case mDataTypes.miUTF32:
                    retVal = 18;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// The table is in bits and the result is divided by 8, giving bytes: 1, 2, 4 or 8, and 0
        /// for types without a fixed size such as miMATRIX.
        /// </summary>
        private int DataTypeLength(mDataTypes type) {
            int retVal = 0;

            switch (type) {
                case mDataTypes.miINT8:
                    retVal = 8;
                    break;
                case mDataTypes.miUINT8:
                    retVal = 8;
                    break;
                case mDataTypes.miINT16:
                    retVal = 16;
                    break;
                case mDataTypes.miUINT16:
                    retVal = 16;
                    break;
                case mDataTypes.miINT32:
                    retVal = 32;
                    break;
                case mDataTypes.miUINT32:
                    retVal = 32;
                    break;
                case mDataTypes.miSINGLE:
                    retVal = 32;
                    break;
                case mDataTypes.miDOUBLE:
                    retVal = 64;
                    break;
                case mDataTypes.miINT64:
                    retVal = 64;
                    break;
                case mDataTypes.miUINT64:
                    retVal = 64;
                    break;
                case mDataTypes.miMATRIX:
                    retVal = 0;
                    break;
                case mDataTypes.miCOMPRESSED:
                    retVal = 0;
                    break;
                case mDataTypes.miUTF8:
                    retVal = 0;
                    break;
                case mDataTypes.miUTF16:
                    retVal = 0;
                    break;
                case mDataTypes.miUTF32:
                    retVal = 0;
                    break;
            }

            return retVal / 8;
        }

        /// <summary>
        /// Gives the value each flag adds to the flags byte in WriteMatrixFlags.
        /// </summary>
        private byte FlagPosition(mFlags flag) {
            byte retVal = 0;

            switch (flag) {
                case mFlags.complex:
                    retVal = 6;
                    break;
                case mFlags.global:
                    retVal = 4;
                    break;
                case mFlags.logical:
                    retVal = 2;
                    break;
            }

            return retVal;
        }
        #endregion help functions
    }
}
