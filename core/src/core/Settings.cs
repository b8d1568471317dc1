/*
 * Process-wide static state: display constants, the list of montages, user settings and the event
 * color list. Event colors are looked up by ID. An unknown ID creates and registers a placeholder
 * color, so later lookups return the same object. Removing a montage moves core.activeMontage to a
 * neighbouring montage. generateInitialMontage wraps the current file in a MontageFile and puts a
 * montage with one trace per signal at the front of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace core
{
    public class Settings
    {
        /// <summary>
        /// The initializer can use the constant declared further down because it is a const.
        /// </summary>
        public static int DOCTOR_VIEW_MODE = DOCTOR_VIEW_MODE_MOUSE;

        // most of variables that defines each montage are now stored inside Montage Class objects
        public static float GRAPH_LABEL_POSITION = 0.3f;
        public static float GRAPH_LABEL_COLOR_R = 0.0f;
        public static float GRAPH_LABEL_COLOR_G = 0.0f;
        public static float GRAPH_LABEL_COLOR_B = 0.5f;

        public static List<Montage> montage_list = new List<Montage>();

        public static UserSettings userSettings;

        #region EVENT COLOR
        private static EventColorList event_colors = new EventColorList();
        private static int event_color_selected;

        /// <summary>
        /// Returns the first color with a matching ID. Otherwise it registers a placeholder with a
        /// fixed color, opacity 40 and the name "undefined " plus the ID, for example "undefined
        /// 7".
        /// </summary>
        public static EventColor EVENT_COLOR(int ID)
        {
            foreach (EventColor ec in EVENT_COLORS)
            {
                if (ec.ID == ID)
                {
                    return ec;
                }
            }

            EventColor res = new EventColor(false);
            res.setColor("0xc80000");
            res.setOpacity(40);
            res.name = "undefined " + ID.ToString();
            res.ID = ID;

            event_colors.Add(res);

            return res;

        }

        public static EventColor[] EVENT_COLORS
        {
            // Returns a new array on each call, so changing the array does not change the
            // registered colors. The two properties below both return the live list itself.
            get { return event_colors.ToArray(); }
        }

        public static EventColorList EVENT_COLORS_STRUCT
        {
            get { return event_colors; }
        }

        public static EventColorList EVENTS_STRUCT
        {
            get { return event_colors; }
        }


        public static int EVENT_COLOR_SELECTED
        {
            get { return event_color_selected; }
            set { event_color_selected = value; }
        }

        #endregion



        public const int DOCTOR_VIEW_MODE_MOUSE = 1;
        public const int DOCTOR_VIEW_MODE_EVENT = 2;
        public const int DOCTOR_VIEW_MODE_LOOKING_FOR_EDIT_EVENT = 3;
        public const int DOCTOR_VIEW_MODE_EDIT_EVENT = 4;

        #region MONTAGE METHODS
		
		public static void addColor(EventColor ec) {
			// check if color already exists
            bool exists = false;
			// A color whose ID is already registered is ignored, so the first one registered for
			// an ID wins.
			foreach (EventColor clr in event_colors)
			{
				if(ec.ID == clr.ID){
                    exists = true;
                    break;
                }
			}
            if (!exists)
            {
                Settings.event_colors.Add(ec);
            }

		}

        public static void addMontage(Montage m)
        {
            Settings.montage_list.Add(m);
        }

        /// <summary>
        /// Activates the montage that moved into the removed slot, or the new last one. If the list
        /// becomes empty, the active montage is left as it was.
        /// </summary>
        public static void removeMontage(Montage m)
        {
            Core core = Core.getCore();

            // The montage's lists are emptied before it is removed, so anything still holding this
            // montage sees it with no traces or macros.
            m.macro_list.Clear();            
            m.trace_list.Clear();
            
            int ID = montage_list.IndexOf(m);

            montage_list.Remove(m);
            // Example: in [A, B, C], removing B (index 1) makes C active; removing C (index 2)
            // falls back to the new last montage, B.
            if (ID >= 0 && ID < montage_list.Count)
            {
                core.activeMontage = montage_list[ID];
            }
            else if (montage_list.Count > 0)
            {
                core.activeMontage = montage_list[montage_list.Count - 1];
            }
        }

        public static void generateInitialMontage()
        {
            Core core = Core.getCore();
            // core.currentFile is replaced by a MontageFile wrapping the previous file before its
            // signals are read.
            core.currentFile = new MontageFile(core.currentFile);

            Montage initialMontage=new Montage(CONSTANT.DefaultInitialMontageLabel);

            int traceID = 0;
            int signalID = core.getFreeSignalID();

            foreach (Signal s in core.currentFile.getSignals())
            {
                // traceID is incremented before use, so traces are numbered from 1. Signal IDs
                // count up from the first free one. Example: three signals and a free ID of 10
                // give traces 1, 2 and 3 with signal IDs 10, 11 and 12.
                MontageSignal ms = new MontageSignal(traceID += 1, signalID++, s);
                initialMontage.addTrace(ms);
            }


            initialMontage.computeSignals();


            // The initial montage is placed first and the existing montages follow in their order.
            // When the list was non-empty, montage_list becomes a new list object.
            if (montage_list.Count != 0)
            {
                List<Montage> temp = new List<Montage>();
                temp.Add(initialMontage);

                foreach (Montage m in montage_list)
                {
                    temp.Add(m);
                }

                montage_list = temp;
            }
            else 
            {
                montage_list.Add(initialMontage);
            }

        }
        #endregion
        


    }
}
