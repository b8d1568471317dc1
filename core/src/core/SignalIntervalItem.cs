/*
 * Holds one pair of unsigned bounds, which SignalInterval uses as a closed range.
 */
namespace core
{
    public class SignalIntervalItem
    {
        private uint start;
        private uint end;
        public SignalIntervalItem(uint start,uint end) {
            // Reversed bounds are swapped, so (10, 3) is stored as [3;10]; the setters do no such
            // check.
            if (end < start)
            {
                uint t = end;
                end = start;
                start = t;
            }
            Item1 = start;
            Item2 = end;
        }
        public uint Item1
        {
            get { return start; }
            set {  start = value; }
        }
        public uint Item2
        {
            get { return end; }
            set { end = value; }
        }
        public override string ToString()
        {
            return "interval [" + Item1 + ";" + Item2 +"]";
        }
    }
}
