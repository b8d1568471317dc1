/*
 * Keeps a set of closed sample ranges, sorted by start and merged so that no two stored ranges
 * overlap or touch. Every AddInterval inserts or extends an entry and then runs mergeIntervals.
 * ContentInterval, isComplete and getNext query the merged result, for example to check whether a
 * whole signal from 0 to numberOfSamples is covered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace core
{
    public class SignalInterval
    {
        /// <summary>
        /// Keyed by start, which keeps iteration in start order.
        /// </summary>
        private SortedDictionary<uint, SignalIntervalItem> filteredFields = new SortedDictionary<uint, SignalIntervalItem>();
        public void AddInterval(int start, int end)
        {
            // A negative start or end makes uint.Parse throw an OverflowException.
            AddInterval(new SignalIntervalItem(uint.Parse(start.ToString()),uint.Parse(end.ToString())));
        }
        public void AddInterval(uint start, uint end)
        {
            AddInterval(new SignalIntervalItem(start, end));
        }
        public void AddInterval(SignalIntervalItem interval)
        {
            // A range with the same start as a stored one extends that one.
            if (filteredFields.ContainsKey(interval.Item1))
                filteredFields[interval.Item1].Item2 = Math.Max(filteredFields[interval.Item1].Item2, interval.Item2);
            else
                filteredFields.Add(interval.Item1, interval);
            mergeIntervals();
        }
        /// <summary>
        /// Scans neighbours in key order and merges the first overlapping or touching pair into one
        /// entry, then starts over until a full pass finds none. Two ranges meet when the earlier
        /// end is not below the later start: [0;10] and [10;20] become [0;20], while [0;10] and
        /// [11;20] stay apart. Each recursive call follows the removal of one entry, so the depth
        /// is bounded by the entry count.
        /// </summary>
        private void mergeIntervals()
        {
            SignalIntervalItem current = null;
            SignalIntervalItem prev = null;
            SignalIntervalItem next = null;
            uint[] keys = filteredFields.Keys.ToArray();
            bool merged = true;
            for (int i = 0; i < keys.Length; i++)
            {
                current = filteredFields[keys[i]];
                if (i > 0)
                {
                    prev = filteredFields[keys[i-1]];
                    if (!(prev.Item2 < current.Item1))
                    {
                        current.Item1 = Math.Min(current.Item1,prev.Item1);
                        current.Item2 = Math.Max(current.Item2,prev.Item2);
                        filteredFields.Remove(keys[i-1]);
                        merged = false;
                        break;
                    }
                }
                if (i < keys.Length - 1)
                {

                    next = filteredFields[keys[i + 1]];
                    if (!(current.Item2 < next.Item1))
                    {
                        current.Item1 = Math.Min(current.Item1,next.Item1);
                        current.Item2 = Math.Max(current.Item2,next.Item2);
                        filteredFields.Remove(keys[i+1]);
                        merged = false;
                        break;
                    }
                }
            }
            if (!merged)
            {
                mergeIntervals();
            }
        }
        public bool ContentInterval(uint start, uint end)
        {
            return ContentInterval(new SignalIntervalItem(start, end));
        }

        public bool ContentInterval(SignalIntervalItem interval)
        {
            foreach (var pair in filteredFields)
            {
                var item = pair.Value;
                // Returns true only when a single stored range covers the whole query, bounds
                // included; an empty set returns false.
                if (item.Item1 <= interval.Item1 && item.Item2 >= interval.Item2)
                {
                    return true;
                }
            }
            return false;
        }
        public bool isComplete(Signal s)
        {
            return ContentInterval(0,s.numberOfSamples);
        }
        public bool isComplete(uint maximum)
        {
            return ContentInterval(0, maximum);
        }
        /// <summary>
        /// Returns the end of the first range, by start, whose end is at or past position. If there
        /// is none, it returns the end of the last range, or 0 when empty. With [0;10] and [20;30],
        /// position 5 gives 10, 15 gives 30 and 40 gives 30.
        /// </summary>
        public uint getNext(uint position)
        {
            uint result = 0;
            foreach (var pair in filteredFields)
            {
                var item = pair.Value;
                if (item.Item2 >= position)
                {
                    return item.Item2;
                }
                result = item.Item2;
            }
            return result;
        }
        public void Clear()
        {
            filteredFields.Clear();
        }
        public override string ToString()
        {
            string result = "";
            foreach (var pair in filteredFields)
            {
                var item = pair.Value;
                result += item.ToString() + "\r\n";
            }
            if (result == "")
            {
                result = "EMPTY";
            }
            return result;
        }
    }
}
