/*
 * Gathers shared constants: codes for sex and handedness, default labels, colour and spectrogram
 * settings, and the signal record buffer sizes. The buffer lengths are static state shared by the
 * whole program. GetBufferSize snaps every assignment to them onto the SIGNAL_RECORD_BUFFERS
 * table. SetBufferLvlByIndex and its next and previous helpers move all three lengths to one table
 * entry together.
 */
using System.Linq;

namespace core
{
    public class CONSTANT
    {
        public const int SEX_MALE = 1;
        public const int SEX_FEMALE = 0;

        public const int HANDEDNESS_LEFT = 0;
        public const int HANDEDNESS_RIGHT = 1;

        public const int SIGNAL_RECORD_DEFAULT_INDEX = 3;

        /// <summary>
        /// The read and write lengths start at the table's largest entry and the copy length at its
        /// smallest. SIGNAL_RECORD_CURRENT_INDEX is not applied to them until a level is set.
        /// </summary>
        private static int _SIGNAL_RECORD_READ_BUFFER_LENGTH = 1048576;

        private static int _SIGNAL_RECORD_WRITE_BUFFER_LENGTH = 1048576;

        private static int _SIGNAL_RECORD_COPY_BUFFER_LENGTH = 16384;

        public static int SIGNAL_RECORD_READ_BUFFER_LENGTH { 
            get { return _SIGNAL_RECORD_READ_BUFFER_LENGTH; } 
            set { _SIGNAL_RECORD_READ_BUFFER_LENGTH = GetBufferSize(value); }
        }
        public static int SIGNAL_RECORD_WRITE_BUFFER_LENGTH { 
            get { return _SIGNAL_RECORD_WRITE_BUFFER_LENGTH; }
            set { _SIGNAL_RECORD_WRITE_BUFFER_LENGTH = GetBufferSize(value); }
        }
        public static int SIGNAL_RECORD_COPY_BUFFER_LENGTH
        {
            get { return _SIGNAL_RECORD_COPY_BUFFER_LENGTH; }
            set { _SIGNAL_RECORD_COPY_BUFFER_LENGTH = GetBufferSize(value); }
        }

        private static int SIGNAL_RECORD_CURRENT_INDEX = 3;

        /// <summary>
        /// These are the allowed sizes in ascending order, from 16384 up to 1048576, each double
        /// the one before; GetBufferSize relies on this order.
        /// </summary>
        public static int[] SIGNAL_RECORD_BUFFERS = new int[] {
            2*0x2000,
            2*0x4000,
            2*0x8000,
            2*0x10000,
            2*0x20000,
            2*0x40000,
            2*0x80000
        };

        public static void SetNextBufferLvl()
        {
            SetBufferLvlByIndex(SIGNAL_RECORD_CURRENT_INDEX + 1);
        }

        public static void SetPrevBufferLvl()
        {
            SetBufferLvlByIndex(SIGNAL_RECORD_CURRENT_INDEX - 1);
        }

        /// <summary>
        /// An index outside the table keeps the current level, so stepping past either end
        /// re-applies the same sizes instead of failing.
        /// </summary>
        public static void SetBufferLvlByIndex(int index)
        {
            if (index < 0 || index >= SIGNAL_RECORD_BUFFERS.Length)
            {
                index = SIGNAL_RECORD_CURRENT_INDEX;
            }
            SIGNAL_RECORD_CURRENT_INDEX = index;

            SIGNAL_RECORD_READ_BUFFER_LENGTH = GetBufferSizeByIndex(SIGNAL_RECORD_CURRENT_INDEX);
            SIGNAL_RECORD_WRITE_BUFFER_LENGTH = GetBufferSizeByIndex(SIGNAL_RECORD_CURRENT_INDEX);
            SIGNAL_RECORD_COPY_BUFFER_LENGTH = GetBufferSizeByIndex(SIGNAL_RECORD_CURRENT_INDEX);
        }

        /// <summary>
        /// Rounds up to the smallest table entry that fits. For example, 20000 gives 32768 and
        /// 16384 stays 16384. Anything above 1048576 is capped at 1048576, and zero or negative
        /// sizes give 16384.
        /// </summary>
        public static int GetBufferSize(int size)
        {
            foreach (int item in SIGNAL_RECORD_BUFFERS)
            {
                if (size <= item)
                {
                    return item;
                }
            }

            return SIGNAL_RECORD_BUFFERS.Last();
        }

        public static int GetBufferSizeByIndex(int index)
        {
            // An out-of-range index falls back to entry 3, which is 131072 and matches the
            // starting level.
            if (index < 0 || index >= SIGNAL_RECORD_BUFFERS.Length)
            {
                return SIGNAL_RECORD_BUFFERS[3];
            }

            return SIGNAL_RECORD_BUFFERS[index];
        }
        public static System.Drawing.Color DefaultSignalTraceColor
        {
            get
            {
                return System.Drawing.Color.Black;
            }
        }
        public static string DefaultInitialMontageLabel
        {
            get
            {
                return "Full";
            }
        }
        public static string DefaultMontageLabelSeparator
        {
            get
            {
                return "::";
            }
        }


        public static double DefaultSpectrogramWindowSize
        {
            get
            {
                return 5;
            }
        }

        public static double DefaultSpectrogramWindowOverlap
        {
            get
            {
                return 0;
            }
        }
    }
}
