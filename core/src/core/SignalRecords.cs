/*
 * Stores one signal's samples in a file stream, with sample i taking signal.getDataLength() bytes
 * at byte offset i times that length. Reads are served from a cached block of the file, which is
 * reloaded when a request falls outside it or NeedRebuff is set. Writes either go straight to the
 * stream or, between StartWrite and EndWrite, are gathered into runs of consecutive samples and
 * written in one call. tmpStream must be assigned before any read or write, since it creates the
 * reader and writer over that stream. The arithmetic operators build their results sample by
 * sample into temporary files and then mark the result's cache stale.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;

namespace core
{
    public class SignalRecords
    {
        public bool debugging = false;
        private int correct_point = 0;

        public FileStream fileStream;
        public BinaryReader binaryReader;
        public BinaryWriter binaryWriter;
        public Signal signal;

        private int recordOffset;
        private int recordLength;

        /// <summary>
        /// When set, the indexer returns 0 for every sample without touching the file.
        /// </summary>
        public bool isClear = false;

        /// <summary>
        /// Cached copy of the file beginning at byte buffer_start; readValue and readValueByte copy
        /// their bytes out of it.
        /// </summary>
        protected byte[] binary_buffer;
        protected int buffer_start;
        private readonly object bufferLock = new object();
        private bool buffer_rebuff = false;

        /// <summary>
        /// Batched-write state: toWrite counts the gathered bytes, lastWritedPosition is the sample
        /// where they start in the file and lastBufferedPosition is the last sample appended; -1
        /// means none.
        /// </summary>
        private byte[] writingBuffer;
        private bool writeInProgress = false;
        private int lastWritedPosition = -1;
        private int lastBufferedPosition = -1;
        private int toWrite = 0;

        public bool NeedRebuff
        {
            set
            {
                // Flushing the shared stream lets a later reload see what was written;
                // binaryReader must exist here, so tmpStream has to be set first.
                buffer_rebuff = value;
                binaryReader.BaseStream.Flush();
            }
            get { return buffer_rebuff; }
        }


        public SignalRecords()
        {
            binary_buffer = new byte[CONSTANT.SIGNAL_RECORD_READ_BUFFER_LENGTH];
        }

        public SignalRecords(Signal s)
        {
            signal = s;
            binary_buffer = new byte[CONSTANT.SIGNAL_RECORD_READ_BUFFER_LENGTH];
        }

        public int BufferSize
        {
            get
            {
                return CONSTANT.SIGNAL_RECORD_READ_BUFFER_LENGTH;
            }
        }

        ~SignalRecords()
        {
            // Closing the stream also deletes operator results, because those are opened with
            // DeleteOnClose.
            if (fileStream != null) 
            {
                // To prevent errors if signal couldn't set filestream
                fileStream.Close();
            }
        }

        public int RecordOffset
        {
            get { return recordOffset; }
            set { recordOffset = value; }
        }

        public int RecordLength
        {
            get { return recordLength; }
            set { recordLength = value; }
        }

        public FileStream tmpStream
        {
            set
            {
                fileStream = value;
                // Reader and writer wrap the same stream, so each one moves the Position the other
                // relies on.
                binaryReader = new BinaryReader(fileStream);
                binaryWriter = new BinaryWriter(fileStream);
            } 
            get 
            { 
                return fileStream; 
            }
        }

        public void StartWrite()
        {
            // A second StartWrite while a batch is open does nothing, so the bytes already
            // gathered are kept.
            if(!writeInProgress)
            {
                writeInProgress = true;
                writingBuffer = new byte[CONSTANT.SIGNAL_RECORD_WRITE_BUFFER_LENGTH];
                lastWritedPosition = -1;
                lastBufferedPosition = -1;
                toWrite = 0;
            }
        }

        public void EndWrite()
        {
            if(writeInProgress)
            {
                writeInProgress = false;
                WriteBuffer();
            }
        }

        public void WriteValue(int samplePosition, float value)
        {
            // The write buffer is allocated only by StartWrite, so it must be called before this
            // method.
            int writePos = (int)(samplePosition * signal.getDataLength());

            byte[] toBytes = new byte[signal.getDataLength()];
            toBytes = signal.getByteArrayFromValue(value);

            // Write buffer if not continuous or buffer full
            if ((lastBufferedPosition != -1 && lastBufferedPosition != samplePosition - 1) ||
                (toWrite + toBytes.Length > CONSTANT.SIGNAL_RECORD_WRITE_BUFFER_LENGTH * 0.8))
            {
                WriteBuffer();
            }

            // After a flush, the new run starts at the current sample.
            if (lastWritedPosition == -1)
                lastWritedPosition = samplePosition;

            Array.Copy(toBytes, 0, writingBuffer, toWrite, toBytes.Length);
            toWrite += toBytes.Length;
            lastBufferedPosition = samplePosition;
        }

        private void WriteBuffer()
        {
            // With nothing gathered there is nothing to write, so EndWrite without any values has
            // no effect on the file.
            if (toWrite == 0 || lastWritedPosition == -1)
                return;

            binaryWriter.BaseStream.Position = lastWritedPosition * signal.getDataLength();
            binaryWriter.Seek((int)(lastWritedPosition * signal.getDataLength()), SeekOrigin.Begin);

            binaryWriter.Write(writingBuffer, 0, toWrite);
            toWrite = 0;
            // Only the run start is reset; lastBufferedPosition is kept, so after a size-triggered
            // flush the next consecutive sample continues without a second flush.
            lastWritedPosition = -1;
        }

        public void writeValueToFile(int samplePosition, float value)
        {
            // Writes one sample immediately, bypassing the batch buffer, and leaves the read cache
            // as it is.
            byte[] toBytes = new byte[signal.getDataLength()];

            toBytes = convertToByteArr(value, toBytes);

            binaryWriter.BaseStream.Position = (int)(samplePosition * signal.getDataLength());
            binaryWriter.Write(toBytes);

        }

        private byte[] convertToByteArr(float whatToConvert, byte[] pole)
        {
            byte[] bytes = null;
            bytes = BitConverter.GetBytes(whatToConvert);

            // Copies the float's 4 bytes into pole, padding with zeros or truncating to its
            // length: a data length of 8 gives the float bytes then 4 zero bytes, while a length
            // of 2 keeps only the first two.
            for (int i = 0; i < pole.Length; i++)
            {
                if (i < bytes.Length)
                {
                    pole[i] = bytes[i];
                }
                else
                {
                    pole[i] = 0x00;
                }
            }
            return pole;
        }

        public virtual float readValueFromFile(int samplePosition, bool use_buffer = false, bool isRebuffing = false)
        {
            // vracia hodnotu signálu na danej pozícii v súbore
            int length = (int)signal.getDataLength();
            byte[] buffer = new byte[length];

            // Example: sample 5 with 4-byte data starts at byte 20.
            int start = samplePosition * length;
            return readValue(start, buffer.Length);

        }

        /// <summary>
        /// Synchronized also locks on the instance around the bufferLock section; the method
        /// returns the raw bytes instead of a converted value.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public byte[] readValueByte(int start, int length)
        {
            byte[] buffer = new byte[length];
            byte[] read_buffer;
           
            lock (bufferLock) 
            {
                // The cache is reloaded when start lies before it, within its last 10 bytes, or
                // after the stream has changed; the 10-byte margin keeps a value of up to 10 bytes
                // inside the block when it is copied out.
                if (start < buffer_start || start >= buffer_start + CONSTANT.SIGNAL_RECORD_READ_BUFFER_LENGTH - 10 || NeedRebuff)
                { 
                    lock(binaryReader)
                    {
                            read_buffer = new byte[CONSTANT.SIGNAL_RECORD_READ_BUFFER_LENGTH];

                            binaryReader.BaseStream.Position = start;

                            // ReadBytes returns fewer bytes near the end of the file; copying them
                            // into a fresh zeroed array leaves the part past the end as zeros.
                            read_buffer = binaryReader.ReadBytes(CONSTANT.SIGNAL_RECORD_READ_BUFFER_LENGTH);

                            binary_buffer = new byte[CONSTANT.SIGNAL_RECORD_READ_BUFFER_LENGTH];

                            Array.Copy(read_buffer, binary_buffer, read_buffer.Length);

                            buffer_start = start;

                            // Clearing the flag goes through the setter, so the stream is flushed
                            // again.
                            NeedRebuff = false;
                            
                    }
                }

                Array.Copy(binary_buffer, start - buffer_start, buffer, 0, buffer.Length);

            }

            return buffer;
        }

        // citanie vrstvy zo suboru
        public float readValue(int start, int length)
        {
            byte[] buffer = new byte[length];
            byte[] read_buffer;
           
            lock (bufferLock) 
            {
                if (start < buffer_start || start >= buffer_start + CONSTANT.SIGNAL_RECORD_READ_BUFFER_LENGTH - 10 || NeedRebuff)
                {
                    lock(binaryReader)
                    {
                            read_buffer = new byte[CONSTANT.SIGNAL_RECORD_READ_BUFFER_LENGTH];

                            binaryReader.BaseStream.Position = start;

                            // As in readValueByte, a short read near the end of the file leaves
                            // the rest of the new cache zeroed.
                            read_buffer = binaryReader.ReadBytes(CONSTANT.SIGNAL_RECORD_READ_BUFFER_LENGTH);

                            binary_buffer = new byte[CONSTANT.SIGNAL_RECORD_READ_BUFFER_LENGTH];

                            Array.Copy(read_buffer, binary_buffer, read_buffer.Length);

                            buffer_start = start;

                            NeedRebuff = false;
                    }
                }

                Array.Copy(binary_buffer, start - buffer_start, buffer, 0, buffer.Length);
            }

            // The signal decides how the bytes become a float.
            return signal.getValueFromByteArray(buffer);
        }

        /// <summary>
        /// Prints a hex dump of 16 bytes per line: hex pairs first, then the bytes as characters,
        /// with whitespace and control characters shown as '.'. Each hex pair is inserted ahead of
        /// the 8-space gap, so a full line is 48 + 8 + 16 = 72 characters, the builder's capacity.
        /// </summary>
        public static void DumpBytes(byte[] bdata, int len)
        {
            int i;
            int offs = 0;
            char ch;
            StringBuilder sb = new StringBuilder("        ", 72);

            for (i = 0; i < len; i++)
            {
                sb.Insert(offs * 3, String.Format("{0:X2} ", (int)bdata[i]));
                ch = (char)bdata[i];
                if (Char.IsWhiteSpace(ch) || Char.IsControl(ch))
                {
                    ch = '.';
                }
                sb.Append(ch);
                if (++offs == 16)
                {
                    System.Console.WriteLine(sb);
                    sb.Length = 0;
                    sb.Append("        ");
                    offs = 0;
                }
            }
            if (offs > 0)
            {
                // A short last line gets 3 spaces inserted before the gap for each missing byte,
                // so its characters line up with those of full lines.
                for (i = offs; i < 16; i++)
                {
                    sb.Insert(offs * 3, "   ");
                }
                System.Console.WriteLine(sb);
            }
        }
        #region overloads of []
        public virtual int Length
        {
            get
            {
                return (int)signal.numberOfSamples;
            }
        }

        public virtual float this[int i]
        {
            get
            {
                if (isClear)
                {
                    return 0.0f; // clear
                }

                return this.readValueFromFile(i, false, false);
            }
            set
            {
                // Setting a sample writes it at once through writeValueToFile.
                this.writeValueToFile(i, value);
            }
        }

        public virtual float this[int i, bool point]
        {
            get
            {
                // The bool only selects this overload; the result is the sample shifted by
                // CorrectPoint.
                return this[i] + CorrectPoint;
            }
        }

        public virtual int CorrectPoint
        {
            get
            {
                return correct_point;
            }
            set
            {
                correct_point = value;
            }
        }
        #endregion

        #region commands 
        public virtual float Average()
        {
            float a = 0;
            for (int i = 0; i < Length; i++)
            {
                a += this[i];
            }

            // An empty signal gives 0/0, which is NaN; Min and Max then return float.MaxValue and
            // float.MinValue.
            return a / Length;
        }

        public virtual float Min()
        {
            float M = float.MaxValue;
            for (int i = 0; i < Length; i++)
            {
                if (M > this[i])
                {
                    M = this[i];
                }
            }
            return M;
        }

        public virtual float Max()
        {
            float M = float.MinValue;
            for (int i = 0; i < Length; i++)
            {
                if (M < this[i])
                {
                    M = this[i];
                }
            }
            return M;
        }
        #endregion
        #region operators
        /// <summary>
        /// The record an operator writes its result into: a's signal, with a temporary file of its
        /// own that is deleted when it is closed.
        /// </summary>
        private static SignalRecords Result(SignalRecords a)
        {
            SignalRecords S = new SignalRecords(a.signal);
            // GetTempFileName creates the file, which FileMode.Create then truncates;
            // DeleteOnClose removes it once the stream is closed, including by the finalizer.
            S.tmpStream = new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite, 4096, FileOptions.DeleteOnClose);
            return S;
        }

        public static SignalRecords operator +(SignalRecords a, SignalRecords b)
        {
            // When one operand is null, the other operand itself is returned, not a copy.
            if (a == null && b == null)
            {
                return null;
            }
            if (a == null)
            {
                return b;
            }
            if (b == null)
            {
                return a;
            }
            SignalRecords S = Result(a);

            // The loop runs over a's length, so b needs at least as many samples.
            for (int i = 0; i < a.Length; i++)
            {
                S[i] = a[i] + b[i];
            }
            // Marks the result's cache stale so the first read loads the written file instead of
            // the initial empty buffer.
            S.NeedRebuff = true;

            return S;
        }

        public static SignalRecords operator -(SignalRecords a, SignalRecords b)
        {
            if (a == null && b == null)
            {
                return null;
            }
            if (a == null)
            {
                return b;
            }
            if (b == null)
            {
                return a;
            }
            SignalRecords S = Result(a);

            for (int i = 0; i < a.Length; i++)
            {
                S[i] = a[i] - b[i];
            }
            S.NeedRebuff = true;

            return S;
        }

        public static SignalRecords operator -(SignalRecords a)
        {
            if (a == null)
            {
                return null;
            }
            SignalRecords S = Result(a);

            for (int i = 0; i < a.Length; i++)
            {
                S[i] = -a[i];
            }
            S.NeedRebuff = true;

            return S;
        }

        public static SignalRecords operator *(SignalRecords a, SignalRecords b)
        {
            if (a == null && b == null)
            {
                return null;
            }
            if (a == null)
            {
                return b;
            }
            if (b == null)
            {
                return a;
            }
            SignalRecords S = Result(a);

            for (int i = 0; i < a.Length; i++)
            {
                S[i] = a[i] * b[i];
            }
            S.NeedRebuff = true;

            return S;
        }

        public static SignalRecords operator *(SignalRecords a, float b)
        {
            if (a == null)
            {
                return null;
            }
            SignalRecords S = Result(a);

            // A zero factor returns the new result with nothing written to it.
            if (b == 0)
            {
                return S;
            }
            
            for (int i = 0; i < a.Length; i++)
            {
                // The += reads the result's current sample before writing the sum back.
                S[i] += a[i] * b;
            }
            S.NeedRebuff = true;

            return S;
        }

        public static SignalRecords operator /(SignalRecords a, float b)
        {
            if (a == null)
            {
                return null;
            }
            // Division by zero returns null instead of a record.
            if (b == 0)
            {
                return null;
            }
            SignalRecords S = Result(a);

            for (int i = 0; i < a.Length; i++)
            {
                S[i] += a[i] / b;
            }
            S.NeedRebuff = true;

            return S;
        }
        #endregion
    }
}
