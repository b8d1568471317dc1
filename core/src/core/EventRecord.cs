/*
 * Wraps one EEG event for display and editing. The constructor copies some event values into
 * public fields, while most properties read and write the wrapped event directly. Positions are
 * turned into clock times from the current file's start time, and channel text is turned into
 * channel numbers. The channel setter also rebuilds the event's note from the montage label, the
 * channel labels and the user's own text, so the constructor saves the note first and restores it
 * after applying channels. A record flagged as new shows empty text in its string properties and
 * zero as its type id.
 */
using System;
using System.Linq;

namespace core
{
    public class EventRecord
    {
        /// <summary>
        /// Shared core object taken from Core.getCore(); the Start and End getters fetch it again
        /// before reading the current file.
        /// </summary>
        private Core core;

        /// <summary>
        /// The wrapped event; every property below reads or writes it, so it must be assigned
        /// before they are used, which the parameterless constructor does not do.
        /// </summary>
        public EEGEvent ev;

        private int TypID;

        public int eventID;

        /// <summary>
        /// name, label, start, duration and end are copied once in the constructor; the Start,
        /// Duration and typID setters change only ev, so these copies can differ from the event
        /// afterwards.
        /// </summary>
        public String name;
        public String label;
        public float start;
        public float duration;
        public float end;
        public String note;
        /// <summary>
        /// Two 1-based channel numbers: 0 in the first slot means all channels, and 0 in the second
        /// slot means a single channel.
        /// </summary>
        public int[] channelsID;
        public bool isNew;
        public String channelsName;

        public EventRecord()
        {
            core = Core.getCore();
        }

        public EventRecord(EEGEvent e, bool isNew = false)
        {
            core = Core.getCore();

            ev = e;

            TypID = e.color.ID;
            name = e.color.Name;
            label = e.color.Label;
            if (isNew)
            {
                start = 0;
            }
            else
            {
                start = e.Position;
            }
            duration = e.Duration;
            end = e.Position + e.Duration;
            // Goes through the Note setter, so both the note field and ev.Note hold the event's
            // note before channels are applied.
            this.Note = e.Note;
            // The array must exist before ChannelsIds is assigned, because its setter writes the
            // parsed numbers into it.
            channelsID = new int[2];
            EEGEventDetail eDetail = new EEGEventDetail(e);
            this.ChannelsIds = eDetail.ChannelsIds;
            // The setter rewrites the note; showing the event must not change it.
            ev.Note = note;
            // Replaces the name that the ChannelsIds setter just built with the detail's own
            // names.
            channelsName = eDetail.ChannelsNames;
            eventID = e.ID;
            this.isNew = isNew;
        }

        public int typID
        {
            get
            {
                if (isNew)
                {
                    return 0;
                }

                return ev.color.ID;
            }
            set
            {
                // An id with no matching color falls back to the first configured color, unlike
                // the Name setter, which then leaves the color unchanged.
                foreach (EventColor evt in Settings.EVENT_COLORS)
                {
                    if (evt.ID == value)
                    {
                        this.ev.color = evt;
                        return;
                    }
                }
                this.ev.color = Settings.EVENT_COLORS[0];
            }
        }

        public String Name
        {
            get
            {
                if (isNew)
                {
                    return "";
                }
                return ev.color.Name;
            }
            set
            {
                // Matches the name exactly; an unknown name changes nothing.
                foreach (EventColor evt in Settings.EVENT_COLORS)
                {
                    if (evt.Name == value)
                    {
                        this.ev.color = evt;
                        return;
                    }
                }
            }
        }

        public String typLabel
        {
            get
            {
                if (isNew)
                {
                    return "";
                }
                return ev.color.Label;
            }
        }

        /// <summary>
        /// returns the event position from actual file starttime in format hour:minute:second:milisecond
        /// </summary>
        public String Start
        {
            get
            {
                if (isNew)
                {
                    return "";
                }
                this.core = Core.getCore();
                DateTime resultTime = this.core.currentFile.StartDateTime;
                // The position in seconds is rounded to milliseconds, so 2.5 s after a 10:00:00
                // start gives 10:00:02:500. Only the time of day is shown, and D2 pads to at least
                // two digits: 5 ms shows as 05 and 250 ms as 250.
                TimeSpan eventPosition = new System.TimeSpan(0, 0, 0, 0, (int)(Math.Round(ev.Position, 3) * 1000));
                resultTime = resultTime.Add(eventPosition);
                return String.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", resultTime.Hour, resultTime.Minute, resultTime.Second, resultTime.Millisecond);
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                // Text must have exactly four colon-separated parts (hour, minute, second,
                // millisecond); null or other text is ignored.
                String[] timeArray = value.Split(new Char[] { ':' });
                if (timeArray.Length != 4)
                {
                    return;
                }

                DateTime srt = this.core.currentFile.StartDateTime;

                try
                {
                    // The typed time is placed on the file's start date, and the difference
                    // becomes the position in seconds: 10:00:01:500 against a 10:00:00 start gives
                    // 1.5. Non-numeric or out-of-range parts throw, are swallowed, and leave the
                    // position unchanged.
                    DateTime end = new System.DateTime(srt.Year, srt.Month, srt.Day, Convert.ToInt32(timeArray[0]), Convert.ToInt32(timeArray[1]), Convert.ToInt32(timeArray[2]), Convert.ToInt32(timeArray[3]));
                    TimeSpan ts = end - srt;
                    ev.Position = (float)((ts.TotalMilliseconds) / 1000.0);
                }
                catch (Exception)
                {

                }
            }
        }

        public String Duration
        {
            get
            {
                if (isNew)
                {
                    return "";
                }
                return ev.Duration.ToString();
            }
            set
            {
                // float.Parse uses the current culture; text it cannot parse, including null,
                // leaves the duration unchanged.
                try { ev.Duration = float.Parse(value); }
                catch (Exception) { }
            }
        }

        public String End
        {
            get
            {
                if (isNew)
                {
                    return "";
                }
                this.core = Core.getCore();
                DateTime resultTime = this.core.currentFile.StartDateTime;
                // Formatted the same way as Start, but from the event's end in seconds.
                TimeSpan eventPosition = new System.TimeSpan(0, 0, 0, 0, (int)(Math.Round(((double)ev.End), 3) * 1000));
                resultTime = resultTime.Add(eventPosition);
                return String.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", resultTime.Hour, resultTime.Minute, resultTime.Second, resultTime.Millisecond);
            }
        }

        public String Note
        {
            get
            {
                if (isNew)
                {
                    return "";
                }
                return ev.Note;
            }
            set
            {
                // Keeps the field and the event's note in step; the constructor relies on the
                // field to restore the note after the channel setter rewrites it.
                note = value;
                ev.Note = value;
            }
        }

        public String ChannelsIds
        {
            get
            {
                if (isNew)
                {
                    return "";
                }
                // For example {0,0} shows all, {3,7} shows 3 - 7 and {3,0} shows 3.
                if (channelsID[0] == 0)
                {
                    return "all";
                }
                if (channelsID[1] > 0)
                {
                    return (channelsID[0].ToString() + " - " + channelsID[1].ToString());
                }
                return (channelsID[0].ToString());
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                // The montage is looked up by its id; an unknown id maps to the first montage.
                int montageid = Math.Max(0, Settings.montage_list.FindIndex(m => m.id == ev.montageId));



                // Text such as 3 - 7 splits on the hyphen into two parts; text without a hyphen is
                // either all or a single number.
                String[] channels = value.Split(new char[] { '-' });
                bool isOneChannel = false;
                if (channels.Length > 1)
                {
                    //has more than one channel
                    try
                    {
                        // Only the first two parts are read, so 3-7-9 is treated as 3 - 7.
                        for (int i = 0; i < 2; i++)
                        {
                            channelsID[i] = int.Parse(channels[i].Trim());
                        }
                        //prohození čísel,pokud je první vyšší, než druhá
                        if (channelsID[0] > channelsID[1])
                        {
                            //prohození pozic
                            int pom = channelsID[0];
                            channelsID[0] = channelsID[1];
                            channelsID[1] = pom;
                        }
                        //pokud se rovnají, nastavit druhé na 0 a brát to jako jeden kanál
                        if (channelsID[0] == channelsID[1])
                        {
                            channelsID[1] = 0;
                            isOneChannel = true;
                        }
                        // Clamps the first number to at least 1 and the second to the active
                        // montage's signal count; 7 - 3 becomes 3 - 7 after the swap, and 5 - 5
                        // becomes the single channel 5.
                        if (channelsID[0] < 1)
                            channelsID[0] = 1;
                        if (channelsID[1] > core.activeMontage.getSignals().Length)
                            channelsID[1] = core.activeMontage.getSignals().Length;
                    }
                    catch (Exception)
                    {
                        // A part that fails to parse leaves whatever numbers are already stored,
                        // including an earlier second channel, and the record is then handled as
                        // one channel.
                        isOneChannel = true;
                    }

                    try
                    {
                        // On this single-channel path the note is not rewritten; only the
                        // displayed name changes.
                        if (isOneChannel)
                        {
                            if (channelsID[0] > 0)
                            {
                                if (channelsID[1] > 0)
                                {
                                    channelsName = core.activeMontage.getSignals()[channelsID[0] - 1].label + " - " + core.activeMontage.getSignals()[channelsID[1] - 1].label;
                                }
                                else
                                {
                                    channelsName = core.activeMontage.getSignals()[channelsID[0] - 1].label;
                                }
                            }
                        }
                        else
                        {
                            // Channel numbers are 1-based, so channel n takes its label from
                            // signal n - 1; an index outside the montage throws, which clears the
                            // name and leaves the note as it was.
                            channelsName = core.activeMontage.getSignals()[channelsID[0] - 1].label + " - " + core.activeMontage.getSignals()[channelsID[1] - 1].label;
                            //zpracování poznámky
                            //poznámka začíná umístěním montáže, ve které bude událost zobrazena
                            // Whatever follows the last separator, or the whole note when it has
                            // none, is treated as the user's own text and is carried over.
                            // The note is rebuilt as montage label, separator, channel labels,
                            // separator, user text.
                            ev.Note = Settings.montage_list[montageid].Label + CONSTANT.DefaultMontageLabelSeparator + core.activeMontage.getSignals()[channelsID[0] - 1].label + " - " + core.activeMontage.getSignals()[channelsID[1] - 1].label + CONSTANT.DefaultMontageLabelSeparator + ev.UserText;
                        }
                    }
                    catch (Exception)
                    {
                        channelsName = "";
                    }
                }
                else
                {
                    // Accepts all in any letter case, ignoring surrounding spaces.
                    if (channels[0].Trim().ToLower() == "all")
                    {
                        channelsID[0] = 0;
                        channelsID[1] = 0;
                        channelsName = "all";
                        //Vymazání dříve zadaných kanálů
                        //zpracování poznámky
                        //poznámka začíná umístěním montáže, ve které bude událost zobrazena
                        // The channel part is dropped from the note; only the montage label and
                        // the user text remain.
                        ev.Note = Settings.montage_list[montageid].Label + CONSTANT.DefaultMontageLabelSeparator + ev.UserText;
                    }
                    else
                    {
                        //read number
                        try
                        {
                            // A single number is clamped to the range 1 through the signal count,
                            // so 0 becomes 1, and 99 becomes 20 when there are 20 signals. Text
                            // that fails to parse keeps both previous numbers.
                            channelsID[0] = int.Parse(channels[0].Trim());
                            channelsID[1] = 0;
                            if (channelsID[0] < 1)
                                channelsID[0] = 1;
                            if (channelsID[0] > core.activeMontage.getSignals().Length)
                                channelsID[0] = core.activeMontage.getSignals().Length;
                        }
                        catch (Exception)
                        {
                        }

                        try
                        {
                            // The note is rebuilt with one channel label between the montage label
                            // and the user text; if the label lookup fails, the note is left
                            // unchanged and the name is cleared.
                            channelsName = core.activeMontage.getSignals()[channelsID[0] - 1].label;
                            //zpracování poznámky
                            //poznámka začíná umístěním montáže, ve které bude událost zobrazena
                            ev.Note = Settings.montage_list[montageid].Label + CONSTANT.DefaultMontageLabelSeparator + core.activeMontage.getSignals()[channelsID[0] - 1].label + CONSTANT.DefaultMontageLabelSeparator + ev.UserText;
                        }
                        catch (Exception)
                        {
                            channelsName = "";
                        }
                    }
                }
            }
        }

        public String ChannelsNames
        {
            get
            {
                if (isNew)
                {
                    return "";
                }
                return channelsName;
            }
        }

        public bool locked
        {
            get
            {
                // Passes straight through to the event, even for a record flagged as new.
                return ev.isLocked;
            }
            set
            {
                ev.isLocked = value;
            }
        }
    }
}
