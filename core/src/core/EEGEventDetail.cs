/*
 * Turns one EEGEvent into display strings. Type id, name and label come from the event's color.
 * The position is a clock time measured from the start of the file that is current in the shared
 * Core. Channels are shown either as a label range or as a range of trace ids. Trace ids are
 * resolved through the event's montage in Settings.montage_list.
 */
using System;

namespace core
{
    public class EEGEventDetail
    {
        private EEGEvent evnt;
        private Core core;

        /// <summary>
        /// Only the Core reference is kept here; core.currentFile is read again on every Position
        /// or Duration access, so the result follows whichever file is current at that moment.
        /// </summary>
        public EEGEventDetail(EEGEvent e)
        {
            this.core = Core.getCore();
            this.evnt = e;
        }

        public int typID
        {
            get { return evnt.color.ID; }
        }

        public string Name
        {
            get { return evnt.color.Name; }
        }

        public string typLabel
        {
            get { return evnt.color.Label; }
        }

        public string Position
        {
            get 
            {
                DateTime output = this.core.currentFile.StartDateTime;
                // evnt.Position is in seconds: it is rounded to three decimals and scaled to
                // milliseconds. Example: a file starting at 10:00:00.000 and a position of 2.5
                // give "10:00:02:500", with a colon before the milliseconds.
                output = output.AddMilliseconds(Math.Round(evnt.Position, 3) * 1000);               
                return String.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}", output.Hour, output.Minute, output.Second, output.Millisecond);
            }
        }

        public string Duration
        {
            get
            {
                DateTime output = this.core.currentFile.StartDateTime;
                output = output.AddMilliseconds(Math.Round(evnt.Duration, 3) * 1000);
                                
                return String.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}", output.Hour, output.Minute, output.Second, output.Millisecond);
            }
        }

        public string Note
        {
            get { return evnt.Note; }
        }

        public string ChannelsNames
        {
            get
            {
                // No signals means the event covers every channel, shown as "all". One signal
                // shows its trimmed label. Several signals show the first and last labels as a
                // range, for example "Fp1 - O2"; signals in between are not listed.
                if (evnt.Signals.Length == 0)
                {
                    return "all";
                }
                else if (evnt.Signals.Length == 1)
                {
                    return evnt.Signals[0].label.Trim();
                }
                else
                {
                    return (evnt.Signals[0].label.Trim()+" - "+ evnt.Signals[evnt.Signals.Length-1].label.Trim());
                }
                
                
            }
        }

        public string ChannelsIds
        {
            get
            {
                int index;
                // As with ChannelsNames, an event with no signals covers all channels.
                if (evnt.Signals.Length == 0)
                {
                    return "all";
                }


                // The montage is looked up by its id; an unknown id maps to the first montage.
                index = Math.Max(0, Settings.montage_list.FindIndex(m => m.id == evnt.montageId));

                

                if (evnt.Signals.Length == 1)
                {                    
                    // Find compares signal references, so only a trace holding this exact Signal
                    // object matches. If none matches, the result is an empty string rather than
                    // an id.
                    MontageSignal begin = Settings.montage_list[index].trace_list.Find(ms => ms.signal == evnt.Signals[0]);                    
                    if (begin == null) { return ""; }
                    return "" + begin.traceID;
                }


                // The first and last event signals are looked up separately. If either has no
                // trace in the montage, the result is "", never a half range.
                MontageSignal ms1 = Settings.montage_list[index].trace_list.Find(ms => ms.signal == evnt.Signals[0]);
                MontageSignal ms2 = Settings.montage_list[index].trace_list.Find(ms => ms.signal == evnt.Signals[evnt.Signals.Length-1]);

                if (ms1 != null && ms2 != null) {
                    return ms1.traceID + " - " + ms2.traceID;
                }
                return "";

            }
        }
    }
}
