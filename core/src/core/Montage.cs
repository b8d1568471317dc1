/*
 * A montage is an ordered list of traces (MontageSignal) plus a list of macro formulas. Its id is
 * used to find it in Settings.montage_list and to tie EEG events to it. Adding a trace or macro
 * sets that item's back reference to this montage. computeSignals computes macros first, then puts
 * this object into the global list in place of the entry with the same id and refreshes trace back
 * references, and only then computes each trace. The static AssignEvents moves events loaded from
 * a file onto the active montage's signals. Most mutators catch exceptions and report failure by
 * returning false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace core
{
    public class Montage
    {
        private string label;
        /// <summary>
        /// Matched against other montages in Settings.montage_list and against EEGEvent.montageId.
        /// </summary>
        public int id;

        public List<MontageSignal> trace_list = new List<MontageSignal>();
        public List<MacroFormula> macro_list = new List<MacroFormula>();
        public bool active = true;


        public Montage()
        {
        }

        /// <summary>
        /// Takes a free id from Core. The (string, int) constructor uses the given id instead, and
        /// the other constructors leave id at 0.
        /// </summary>
        public Montage(string s)
        {
            Core core = Core.getCore();
            Label = s;
            id = core.getFreeMontageID();
        }

        public Montage(string s, int id)
        {

            Label = s;
            this.id = id;
        }


        /// <summary>
        /// Uses the given list object itself as trace_list and does not set the traces' montage
        /// references.
        /// </summary>
        public Montage(List<MontageSignal> l, string name = "Full")
        {
            trace_list = l;
            label = name;

        }

        public string Label
        {
            get { return label; }
            set { label = value; }
            
        }

        /// <summary>
        /// Replaces the list without setting back references. recountTraceIndexes fills in a
        /// missing montage later.
        /// </summary>
        public bool setChannelList(List<MontageSignal> list)
        {
            try
            {
                trace_list = list;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool addTrace(MontageSignal ms)
        {
            try
            {
                ms.montage = this;
                trace_list.Add(ms);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            
        }

        public bool addMacro(MacroFormula mf)
        {
           
            try
            {
                mf.montage = this;
                macro_list.Add(mf);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// An index out of range makes RemoveAt throw; the exception is caught and the method
        /// returns false.
        /// </summary>
        public bool removeTrace(int index)
        {
            try
            {
                trace_list.RemoveAt(index);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool removeTrace(MontageSignal ms)
        {
            try
            {
                // A trace not in the list gives IndexOf -1, so RemoveAt throws and the method
                // returns false.
                trace_list.RemoveAt(trace_list.IndexOf(ms));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool removeMacro(string s)
        {
            try
            {
                // Only the first macro with a matching name is removed.
                MacroFormula mf = macro_list.Find(mf1 => mf1.Name == s);
                if (mf != null)
                {
                    macro_list.RemoveAt(macro_list.IndexOf(mf));
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

        }


        public bool clearTraces()
        {
            try
            {
                trace_list.Clear();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool clearMacros()
        {
            try
            {
                macro_list.Clear();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Order matters: macros are calculated first. updateMontage then replaces the entry with
        /// the same id in Settings.montage_list by this object, and updateTraces re-points every
        /// trace at it, before any trace is calculated.
        /// </summary>
        public void computeSignals()
        {
            Core core = Core.getCore();       

            foreach (MacroFormula macro in this.macro_list)
            {
                macro.calculateSignal(macro.ID);
            }

            this.updateMontage(this);
            this.updateTraces(this);

            foreach (MontageSignal ms in this.trace_list)
            {                
                ms.calculateSignal(ms.id);                
            }


        }

        public Signal[] getSignals()
        {
            List<Signal> ls = new List<Signal>();

            foreach(MontageSignal ms in this.trace_list)
            {
                ls.Add(ms.signal);
            }

            return ls.ToArray();
        }


        /// <summary>
        /// Returns null instead of throwing when the index is out of range.
        /// </summary>
        public Signal getSignal(int index)
        {
            try
            {
                return this.trace_list[index].signal;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A trace whose signal is null triggers a NullReferenceException. It is caught, a message
        /// is shown, and the method returns null rather than an empty array.
        /// </summary>
        public MontageSignal[] getActiveSignalTraces()
        {
            List<MontageSignal> active_traces = new List<MontageSignal>();

            try
            {
                foreach (MontageSignal ms in trace_list)
                {
                    if (ms.signal.active)
                    {
                        active_traces.Add(ms);
                    }
                }
            }
            catch (NullReferenceException e)
            {
                System.Console.WriteLine("Cannot return active signals for montage without signals generated.");
                System.Console.WriteLine(e.Message);
                MessageBox.Show("Signaly teto montaze nejsou vygenerovany.");
                return null;
            }

            return active_traces.ToArray();
        }

        /// <summary>
        /// Numbers traces from 1 in list order. A trace whose 1-based position is below startindex
        /// keeps its old traceID. Example: with startindex 3, the first two traces are untouched
        /// and the third becomes 3.
        /// </summary>
        public void recountTraceIndexes( int startindex = 0)
        {
            //inicialize start index
            if (startindex < 0) { startindex = 0; }
           
            int trace_index = 0;
            

            //count indexes
            foreach (MontageSignal ms in trace_list)
            {
                if ((++trace_index) < startindex) 
                {
                    continue;
                }

                ms.traceID = trace_index;
                // any trace without montage is in current montage (this is normal)
                if (ms.montage == null)
                {
                    ms.montage = this;
                }
            }

        }

        public void recountEventBoundIDs(int startindex = 0)
        {       
        }

        public void deleteEvents(int boundID = 0)
        {
            // Removes every event in Core whose montageId equals this montage's id.
            Core.getCore().EegEvents.RemoveAll(e => e.montageId == id);
        }



        /// <summary>
        /// Scans the whole list, so if several entries share m.id the last one is replaced. If no
        /// entry has that id, nothing is added.
        /// </summary>
        public void updateMontage(Montage m)
        {
            int index = -1;

            foreach (Montage m1 in Settings.montage_list)
            {

                if (m.id == m1.id)
                {
                    index = Settings.montage_list.IndexOf(m1);
                }
            }

            if(index != -1)
            {
                 Settings.montage_list[index] = m;
            }
         
        }

        public void updateTraces(Montage m)
        {
            foreach(MontageSignal ms in trace_list)
            {
                ms.montage = m;
            }
        }

        /// <summary>
        /// Copies each trace's color and label onto its signal; traces without a signal are
        /// skipped.
        /// </summary>
        public void updateMontageLabels()
        {
            foreach (MontageSignal ms in this.trace_list)
            {
                if (ms.signal == null) { continue; }
                ms.signal.signalColor = ms.color;
                ms.signal.label = ms.label;
            }
        }

        public void checkMontageEvents()
        {
        }

        public static void AssignEvents()
        {
            Core core = Core.getCore();

            foreach (EEGEvent eeg_event in core.EegEvents)
            {
                // Events read from the file are resolved now that the montages exist; those
                // without a montage belong to the one shown first, on the traces of their channels.
                eeg_event.getMontageInfo();
                if (eeg_event.montage == null) eeg_event.montageId = core.activeMontage.id;
                if (eeg_event.montageId != core.activeMontage.id) { continue; }
                foreach (Signal s in eeg_event.Signals)
                {
                    // An event signal that is a component of a ModularSignal trace is replaced by
                    // that trace's combined signal.
                    MontageSignal trace = core.activeMontage.trace_list.Find(ms => ms.signal is ModularSignal && ((ModularSignal)ms.signal).signals.Contains(s));
                    if (trace != null) { eeg_event.removeSignal(s); eeg_event.addSignal(trace.signal); }
                }

                // Iterates over a copy of montageTraceIndexes so the loop is unaffected by changes
                // to the event's list. Each index is matched against signal IDs from
                // core.getSignals(true), and only the first match is added.
                foreach (int ID in new List<int>(eeg_event.montageTraceIndexes))
                {
                    foreach (Signal s in core.getSignals(true))
                    {
                        if (s.ID == ID)
                        {
                            eeg_event.addSignal(s);
                            break;
                        }
                    }
                }

            }

        }

        /// <summary>
        /// Collects one line for each trace whose test fails and returns true only when no trace
        /// failed.
        /// </summary>
        public bool performTest(out string errmsg)
        {
            errmsg = "";
            string curLog;
            foreach (MontageSignal ms in this.trace_list)
            {
                if (!ms.performTest(out curLog))
                {
                    errmsg += "Trace " + ms.TraceID + " - formula: " + curLog + "\n";
                    curLog = "";
                }
            }

            if (!errmsg.Equals("")) return false;
            return true;
        }
    }
}
