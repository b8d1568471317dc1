using System;
using System.Collections.Generic;

namespace core
{
    /// <summary>
    /// One event of the recording: a type (color), a time span in seconds from the recording
    /// start, the channels it covers (none = all channels) and a note of the form
    /// "montage label::channels::user text".
    /// </summary>
    public class EEGEvent
    {
        public int ID;
        public float Position;
        public float Duration;
        public EventColor color;
        public bool Highlighted = false;
        public bool isLocked = false;
        public bool addingDone = false;
        public int montageId;
        public string montage;
        public List<int> montageTraceIndexes = new List<int>();

        private string note = "";
        private List<Signal> signals = new List<Signal>();
        private int startSignal = -1;

        public float End
        {
            get { return Position + Duration; }
        }

        public string Note
        {
            get { return note; }
            set { note = value ?? ""; }
        }

        /// <summary>
        /// The user's own text of the note: whatever follows the last separator, or the whole note
        /// when it has none.
        /// </summary>
        public string UserText
        {
            get
            {
                int i = note.LastIndexOf(CONSTANT.DefaultMontageLabelSeparator);
                return i < 0 ? note : note.Substring(i + CONSTANT.DefaultMontageLabelSeparator.Length);
            }
        }

        /// <summary>
        /// A copy of the channels, top to bottom.
        /// </summary>
        public Signal[] Signals
        {
            get { return signals.ToArray(); }
        }

        public int Channels
        {
            get { return signals.Count; }
        }

        public void addSignal(Signal s)
        {
            if (s != null && !signals.Contains(s)) signals.Add(s);
        }

        public void removeSignal(Signal s)
        {
            signals.Remove(s);
        }

        public bool containsSignal(Signal s)
        {
            return signals.Contains(s);
        }

        public void clearSignals()
        {
            signals.Clear();
        }

        /// <summary>
        /// Moves the channels by delta traces of the active montage; nothing moves when a channel
        /// would leave the montage.
        /// </summary>
        public void moveSignals(int delta)
        {
            Signal[] traces = Core.getCore().activeMontage.getSignals();
            List<Signal> moved = new List<Signal>();
            foreach (Signal s in signals)
            {
                int i = Array.IndexOf(traces, s);
                if (i < 0 || i + delta < 0 || i + delta >= traces.Length) return;
                moved.Add(traces[i + delta]);
            }
            signals = moved;
            if (startSignal >= 0) startSignal += delta;
        }

        /// <summary>
        /// Anchors the event on a trace of the active montage; -1 leaves it unanchored.
        /// </summary>
        public void setStartSignal(int traceIndex)
        {
            startSignal = traceIndex;
            if (traceIndex >= 0)
            {
                signals.Clear();
                addSignal(Core.getCore().getSignal(traceIndex));
            }
        }

        /// <summary>
        /// Makes the event cover the traces from the anchor to traceIndex.
        /// </summary>
        public void setEndSignal(int traceIndex)
        {
            if (startSignal < 0 || traceIndex < 0) return;
            signals.Clear();
            for (int i = Math.Min(startSignal, traceIndex); i <= Math.Max(startSignal, traceIndex); i++)
            {
                addSignal(Core.getCore().getSignal(i));
            }
        }

        /// <summary>
        /// The anchor trace counted from 1; 0 when the event is not anchored.
        /// </summary>
        public int StartSignal
        {
            get { return startSignal + 1; }
        }

        /// <summary>
        /// Takes the montage label from the start of the note and looks the montage up.
        /// </summary>
        public void getMontageInfo()
        {
            int i = Note.IndexOf(CONSTANT.DefaultMontageLabelSeparator);
            if (i < 0) return;
            montage = Note.Substring(0, i);
            Montage m = Settings.montage_list.Find(mo => mo.Label == montage);
            if (m != null) montageId = m.id;
        }

        public int StartPoint(float width)
        {
            return timeToX(Position, width);
        }

        public int EndPoint(float width)
        {
            return timeToX(End, width);
        }

        private static int timeToX(float time, float width)
        {
            Core c = Core.getCore();
            return (int)((time - c.time_offset) / c.timeScale * width);
        }
    }
}
