using System;
using System.Collections.Generic;
using System.Linq;
using core;
using Microsoft.Win32;
using SharpGL;
using SharpGL.SceneGraph.Assets;
using System.Drawing.Imaging;

namespace doctor_ui
{
    /// <summary>
    /// Single shared controller for creating, editing, moving and deleting events; the list it
    /// edits is the core's event list itself, so changes here show up wherever core.EegEvents is
    /// read.
    /// </summary>
    internal class EventControler
    {
        public const int STATE_NOTHING = 0;
        public const int STATE_EDITING = 1;
        public const int STATE_ADDING = 2;
        /// <summary>
        /// Shares the value 2 with STATE_ADDING, so a state check cannot tell these two apart.
        /// </summary>
        public const int STATE_LOOKING_FOR = 2;

        private static EventControler ec = null;
       
        private List<EEGEvent> eventList;
        private EEGEvent current_event;
        private Core core = Core.getCore();
        private int stav = STATE_NOTHING;

        //debugging
        private bool isDebugging = false;

        //signal identification
        private int lastSignal = 0;
        public int currentSignal = 0;

        private EventControler()
        {
            // Holds the same list object as core.EegEvents, which is why later code can mix
            // eventList and core.EegEvents.
            eventList = core.EegEvents;
        }

        /// <summary>
        /// Lazily creates the one instance on first call; there is no locking, so it assumes calls
        /// from the UI thread only.
        /// </summary>
        public static EventControler getControler()
        {
            if (ec == null)
            {
                ec = new EventControler();
            }
            return ec;
        }

        public EEGEvent currentEvent { get { return current_event; } }
        /// <summary>
        /// Aktualni stav EventControleru (NOTHING, EDITING, ADDING)
        /// </summary>
        public int state { get { return stav; } }

        /// <summary>
        /// New event on single click
        /// </summary>
        public void InsertClickEvent(int s, float position, int X, int Y)
        {
            // s is a trace of the active montage, as core.getSignal takes it.
            if (s >= 0 && s < core.getSignals().Length)
            {
                current_event = new EEGEvent();
                current_event.montageId = core.activeMontage.id;
                // Centres a 0.1 s event on the click, e.g. a click at 12.00 gives Position 11.95
                // and End 12.05.
                current_event.Position = position - 0.05f;
                current_event.Duration = 0.1f;
                current_event.addSignal(core.getSignal(s));
                if (core.EegEvents.Count > 0)
                {
                    // New IDs follow the highest ID, so they stay unique after deletions.
                    current_event.ID = core.EegEvents.Max(e => e.ID) + 1;
                }
                else
                {
                    current_event.ID = 1;
                }
                DoctorView view = ((DoctorModule)core.getView(Properties.Settings.Default.viewName)).view;
                current_event.color = (EventColor)view.eventColorBox.SelectedItem;
                eventList.Add(current_event);
            }
        }

        /// <summary>
        /// Spustí vytváření nového eventu na dané pozici
        /// </summary>
        /// <param name="position">pozice eventu na časové ose</param>
        /// <param name="evnt">odkaz na signál, ke kterému se event vatahuje</param>
        public void startNewEvent(float position, int evnt)
        {
            current_event = new EEGEvent();
            current_event.Position = position;
            current_event.Duration = 0;
            current_event.montageId = core.activeMontage.id;
            if (core.EegEvents.Count > 0)
            {
                current_event.ID = core.EegEvents.Max(e => e.ID) + 1;
            }
            else
            {
                current_event.ID = 1;
            }
            current_event.setStartSignal(evnt);
            DoctorView view = ((DoctorModule)core.getView(Properties.Settings.Default.viewName)).view;
            current_event.color = (EventColor)view.eventColorBox.SelectedItem;
            eventList.Add(current_event);
            // Stays in STATE_ADDING until endEvent runs; Duration grows from 0 as the drag is
            // applied through EditEvent.
            stav = STATE_ADDING;
        }

        /// <summary>
        /// Spustí vytváření nového eventu na dané pozici
        /// </summary>
        /// <param name="position">pozice eventu na časové ose</param>
        /// <param name="evnts">pole signálů, ke kterým se event vztahuje - range</param>
        public void startNewEvent(float position, int[] evnts)
        {
            current_event = new EEGEvent();
            current_event.montageId = core.activeMontage.id;
            current_event.Position = position;
            current_event.Duration = 0;
            current_event.ID = core.EegEvents.Count > 0 ? core.EegEvents.Max(ev => ev.ID) + 1 : 1;
            // On a null or empty array nothing is added and the state does not change, though
            // current_event is already replaced.
            if (evnts != null)
            {
                if (evnts.Length > 0)
                {
                    //urceni maximalniho a minimalniho signalu pro definovani range
                    int min_signal = evnts[0];
                    int max_signal = evnts[0];
                    foreach (int e in evnts)
                    {
                        if (e < min_signal)
                            min_signal = e;
                        if (e > max_signal)
                            max_signal = e;
                    }
                    //definice range
                    current_event.setStartSignal(min_signal);
                    DoctorView view = ((DoctorModule)core.getView(Properties.Settings.Default.viewName)).view;
                    current_event.color = (EventColor)view.eventColorBox.SelectedItem;
                    eventList.Add(current_event);
                    stav = STATE_ADDING;
                }
            }
        }


        public void startNewEvent(float position)
        {
            // Uses -1 as the start signal, i.e. an event with no picked trace.
            startNewEvent(position, -1);
        }

        /// <summary>
        /// Zjistí, jestli se na pozici "position" nachází event
        /// </summary>
        /// <param name="position">pozice na časové ose v sekundách</param>
        /// <returns></returns>
        public bool isEventAt(float position)
        {
            foreach (EEGEvent evnt in eventList)
            {
                // Both ends are inclusive, so a position exactly on a start or end counts as
                // inside.
                if (evnt.Position <= position && evnt.Position + evnt.Duration >= position)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Najde nejblizší vývoj k pozici daneho signalu
        /// </summary>
        /// <param name="position">pozice pro nejbližc vyvoj</param>
        /// <param name="s">signal, ktery ma EEGevnt mit, pokud je null najde eeg evnet bez daneho signalu</param>
        /// <returns>nalezeny event nebo null</returns>
        public EEGEvent findEvent(float position, Signal s = null)
        {
            // Shifts a screen-relative position to file time before any test, so callers pass the
            // visible offset only.
            position += core.time_offset;
            if (!isEventAt(position))
            {
                return null;
            }
            EEGEvent closest = null;
            // Starts at int.MaxValue so the first matching event always wins.
            float vzd = int.MaxValue;

            foreach (EEGEvent evnt in eventList)
            {
                // Events with no channels match any signal; with s null the match otherwise
                // depends on containsSignal.
                // Only events that are drawn: of the active montage and of a shown type.
                if ((evnt.Channels == 0 || evnt.containsSignal(s)) && evnt.montageId == core.activeMontage.id && evnt.color.isShown)
                {
                    // Among covering events, picks the one whose start is nearest the position,
                    // i.e. the latest start.
                    if (Math.Abs(evnt.Position - position) < vzd && evnt.Position <= position && evnt.End >= position)
                    {
                        vzd = Math.Abs(evnt.Position - position);
                        // Search side effect: also sets current_event on each improvement, even
                        // before the final result.
                        current_event = evnt;
                        closest = evnt;
                    }
                }
            }
            return closest;
        }

        /// <summary>
        /// Vyhodí event a nastaví jej na left control nebo null
        /// </summary>
        /// <param name="position"></param>
        public void findAndSetEvent(float position)
        {
            current_event = findEvent(position, null);
        }

        public void findAndSetEvent(float position, Signal s)
        {
            current_event = findEvent(position, s);
        }

        /// <summary>
        /// Znici cache a ukonci editing nebo adding a zarazem ulozi event
        /// </summary>
        public void endEvent()
        {
            if (isDebugging)
            {
                Console.WriteLine("===============================");
                Console.WriteLine("END EVENT");
            }
            if (current_event != null)
            {
                // A drag to the left leaves a negative duration; this flips it, e.g. Position 10,
                // Duration -2 becomes Position 8, Duration 2.
                if (current_event.Duration < 0)
                {
                    Console.WriteLine("ZJISTENA ZAPORNA DURATION");
                    float end = current_event.Position;
                    current_event.Position = current_event.Position + current_event.Duration;
                    current_event.Duration = end - current_event.Position;
                }
                if (current_event.color == null)
                {
                    current_event.color = Settings.EVENT_COLOR(1);
                }
                //min duration
                int width = ((DoctorModule)core.getView(Properties.Settings.Default.viewName)).view.Width;
                // New events dragged narrower than 5 pixels at the current view width are dropped as
                // accidental clicks; the Note below is still written to the removed object.
                if (stav == STATE_ADDING && current_event.EndPoint(width) - current_event.StartPoint(width) < 5)
                {
                    core.EegEvents.Remove(current_event);
                }
                DoctorView view = ((DoctorModule)core.getView(Properties.Settings.Default.viewName)).view;
                if (view.eventViewer != null)
                {
                    view.eventViewer.InitializeList();
                }
                #region Id
                // Note becomes montage label, separator, first trace ID and, for several signals,
                // " - " and the last trace ID, then a separator and the user's text, which is kept.
                int userText = current_event.Note.LastIndexOf(CONSTANT.DefaultMontageLabelSeparator);
                string text = userText < 0 ? "" : current_event.Note.Substring(userText + CONSTANT.DefaultMontageLabelSeparator.Length);
                current_event.Note = core.activeMontage.Label + CONSTANT.DefaultMontageLabelSeparator;
                if (current_event.Signals.Length > 0)
                {
                    MontageSignal firstTrace = core.activeMontage.trace_list.Find(ms => ms.signal == current_event.Signals[0]);
                    current_event.Note += firstTrace.traceID;
                    if (current_event.Signals.Length > 1)
                    {
                        MontageSignal lastTrace = core.activeMontage.trace_list.Find(ms => ms.signal == current_event.Signals[current_event.Signals.Length - 1]);
                        current_event.Note += " - " + lastTrace.traceID + CONSTANT.DefaultMontageLabelSeparator;
                    }
                    else
                        current_event.Note += CONSTANT.DefaultMontageLabelSeparator;
                }
                current_event.Note += text;
                #endregion
            }
            if (isDebugging)
            {
                Console.WriteLine("===============================");
            }
            // Always clears the current event and returns to STATE_NOTHING, whether or not an
            // event was open.
            current_event = null;
            stav = STATE_NOTHING;
        }


        /// <summary>
        /// Edit Event shift
        /// </summary>
        /// <param name="position">Position in time</param>
        /// <param name="duration">Duration in seconds</param>
        public void EditEvent(float position, float duration)
        {
            EditEvent(position, duration, current_event);
        }

        /// <summary>
        /// Edit Event shift
        /// </summary>
        /// <param name="position">Position in time</param>
        /// <param name="duration">Duration in seconds</param>
        public void EditEvent(float position, float duration, EEGEvent evnt)
        {
            if (isDebugging)
            {
                Console.WriteLine("===============================");
                Console.WriteLine("EDIT EVENT");
                Console.WriteLine("isEvent: " + (evnt != null));
            }
            if (evnt != null)
            {
                if (isDebugging)
                {
                    Console.WriteLine("old position: " + evnt.Position);
                    Console.WriteLine("old duration: " + evnt.Duration);
                }
                // Clamps only the start; duration is stored as given and may be negative until
                // endEvent normalises it.
                if (position < 0)
                    position = 0;

                evnt.Position = position;
                evnt.Duration = duration;
                if (isDebugging)
                {
                    Console.WriteLine("new position: " + evnt.Position);
                    Console.WriteLine("new duration: " + evnt.Duration);
                }
            }
            if (isDebugging)
            {
                Console.WriteLine("===============================");
            }
        }

        public void EditEvent(float duration)
        {
            EditEvent(duration, current_event);
        }

        public void MoveEvent(float start)
        {
            MoveEvent(start, current_event);
        }

        public void EditEvent(float duration, EEGEvent evnt)
        {
            if (evnt != null)
            {
                EditEvent(evnt.Position, duration, evnt);
            }
        }

        public void MoveEvent(float start, EEGEvent evnt)
        {
            if (evnt != null)
            {
                // Subtracts start from the position, so start is a shift to the left and a
                // negative value moves right.
                EditEvent(evnt.Position - start, evnt.Duration, evnt);
            }
        }

        public void EditEvent(float newEnd, bool isMouse, MouseControler mouseControler = null)
        {
            EditEvent(newEnd, isMouse, current_event, mouseControler);
        }

        public void EditEvent(float newEnd, bool isMouse, EEGEvent evnt, MouseControler mouseControler = null)
        {
            if (evnt != null)
            {
                // When isMouse is false, newEnd is a pixel X and needs mouseControler to convert it;
                // without mouseControler nothing is changed.
                if (!isMouse)
                {
                    if (mouseControler != null)
                    {
                        newEnd = mouseControler.convertXYPositionToTimePosition((int)newEnd);
                    }
                    else { return; }
                }
                float duration = 0;
                // Both branches give newEnd - Position; a negative result marks an end before the
                // start.
                if (newEnd < evnt.Position)
                {
                    duration = (evnt.Position - newEnd) * -1;
                }
                else
                {
                    duration = newEnd - evnt.Position;
                }
                EditEvent(duration, evnt);
            }
        }
        
        public void MoveEvent(float newStart, bool isMouse, EEGEvent evnt, MouseControler mouseControler = null)
        {
            if (evnt != null)
            {
                if (!isMouse)
                {
                    if (mouseControler != null)
                    {
                        newStart = mouseControler.convertXYPositionToTimePosition((int)newStart);
                    }
                    else { return; }
                }
                MoveEvent(newStart, evnt);
            }
        }

        /// <summary>
        /// Move the signal of current event according to signalId
        /// </summary>
        /// <param name="signalId"></param>
        public void MoveEventSignal(int signalId)
        {
            if (currentEvent != null)
            {
                // A currentSignal of 0 means unset, so the first call only records the signal and
                // moves nothing; signal id 0 itself can never be a base.
                if (currentSignal == 0)
                {
                    currentSignal = signalId;
                }
                if (signalId != currentSignal)
                {
                    // Moves the signals by the index difference, e.g. from 3 to 5 shifts by +2.
                    currentEvent.moveSignals(signalId - currentSignal);
                    currentSignal = signalId;
                }

            }

        }

        /// <summary>
        /// Smaze dany event z pole eventu dle jeho Equals metody
        /// </summary>
        /// <param name="evnt">Event k odstraneni</param>
        public void deleteEvent(EEGEvent evnt)
        {
            if (evnt != null)
            {
                // Locked events are never removed; the call then does nothing.
                if (!evnt.isLocked)
                {
                    eventList.Remove(evnt);
                    DoctorView view = ((DoctorModule)core.getView(Properties.Settings.Default.viewName)).view;
                    if (view.eventViewer != null)
                    {
                        view.eventViewer.InitializeList();
                    }
                }
            }
        }
    }
}
