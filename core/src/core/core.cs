using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using EEG;

namespace core
{
    /// <summary>
    /// Single shared instance holding the loaded file, active montage, event buffer, time offset
    /// and scale, amplitude controller and registered views. It is reached only through getCore().
    /// </summary>
    public class Core
    {
        /// <summary>
        /// Singleton třída nesoucí hlavní funkcionalitu celé aplikace.
        /// Je obsažena jako reference v každém objektu kde je jí potřeba, 
        /// odstraněním reference se uvolní.
        /// </summary>
        private static Core instanceOfCore;
        /// <summary>
        /// Aktualne načtený soubor EEG.
        /// </summary>
        private EegFile gdf;
        /// <summary>
        /// Aktálně použita montáž.
        /// </summary>
        private Montage _activemontage;

        /// <summary>
        /// Buffer udalosti EEG.
        /// </summary>
        public List<EEGEvent> EegEvents = new List<EEGEvent>();
        /// <summary>
        /// Amplitude controller, který spravuje informace amplitude potřebné pro konvesi mezi pixely a voltazí.
        /// </summary>
        public AmplitudeControler amplitudeControler;
        /// <summary>
        /// Pole obsahuje signály. Je proměnného typu ModularSignal, nebo odvozený z něj.
        /// </summary>
        private ModularSignal[] modular_signals;

        /// <summary>
        /// Promenna obsahuje informace o času, od kterého by se mělo začít vykreslovat.
        /// </summary>
        private float time_offset_x;
        /// <summary>
        /// Dictionary obsahující jednotlive pohledy a jejich unikátní jméno (klíč);
        /// </summary>
        private Dictionary<string, View> views = new Dictionary<string, View>();

        #region public acessor and modifiers
        private bool _inverse_amp = false;
        /// <summary>
        /// Inverze amplitudy. true pro normální chování
        /// </summary>
        public bool inverse_amplitude
        {
            get { return _inverse_amp; }
            set { _inverse_amp = value; }
        }

        private bool _show_events = true;
        public bool showEvents
        {
            get 
            { 
                return _show_events; 
            }
            set 
            { 
                // Every assignment redraws all registered views, even when the value does not
                // change.
                _show_events = value; updateViews(); 
            }
        }

        /// <summary>
        /// Aktualne načtený soubor typu GDF.
        /// </summary>
        public EegFile currentFile
        {
            get { return gdf; }
            set { gdf = value; }
        }

        /// <summary>
        /// Aktuálne použitý typ montáže.
        /// </summary>
        public Montage activeMontage
        {
            get { return _activemontage; }
            set 
            { 
                _activemontage = value;
            }
        }

        /// <summary>
        /// Posun zobrazeného úseku signálu v čase. Hodnota je omezena délkou souboru
        /// a při změně se aktualizují všechny pohledy.
        /// </summary>
        public float time_offset
        {
            get { return time_offset_x; }
            set
            {
                // With no file loaded the assignment is ignored and the stored offset keeps its
                // previous value.
                if (currentFile == null) { return; }
                float os = value;
                // Clamps so the visible window ends at the file end. For example, a length of 60
                // with timeScale 10.73 gives a maximum offset of 49.27. The offset is never below
                // 0, also when the file is shorter than timeScale.
                if (os > currentFile.getLength() - this.timeScale)
                {
                    os = currentFile.getLength() - this.timeScale;
                }
                if (os < 0)
                {
                    os = 0;
                }
                time_offset_x = os;
                // Any accepted assignment redraws all views.
                this.updateViews();
            }
        }

        private bool needReInit = false;
        private float time_scale = 10.73f;
        /// <summary>
        /// Prvek ovlivnující velikost zobrazeného signálu v čase.
        /// </summary>
        public float timeScale
        {
            get { return time_scale; }
            set
            {
                // Zero and negative scales are ignored without error.
                if (value > 0)
                {
                    float store_time_scale = time_scale;
                    // The new scale is stored before the offset is shifted, so the clamp in
                    // time_offset uses the new window length.
                    time_scale = value;
                    // Zooms around the point at fraction GRAPH_LABEL_POSITION of the window. With
                    // offset 20, an old scale of 10, a new scale of 5 and position p, the offset
                    // becomes 20+5p. The time under that point stays at 20+10p.
                    time_offset += Settings.GRAPH_LABEL_POSITION * (store_time_scale - time_scale); // skalovani kolem bodu
                    if (time_offset < 0)
                    {
                        // Zooming out near the start would push the offset below zero, so it is
                        // pinned to 0. This triggers a second redraw.
                        time_offset = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Vektor ovlivňující velikost zobrazeného signálu v amplitude.
        /// </summary>
        public double ampScale
        {
            // Valid only after the constructor has created amplitudeControler.
            get { return amplitudeControler.AmpScale; }
        }
        #endregion

        #region constructors and destructors

        /// <summary>
        /// Defaultní konstruktor třídy Core. Nastavi všechny potřebné hodnoty do výchozího stavu.
        /// </summary>
        private Core()
        {
            Console.WriteLine("STARTUP PATH");
            Console.WriteLine(Application.StartupPath);
            string sp = Application.StartupPath;
            sp.Replace("\\\\", "\\");
            sp.Replace("\\", "\\\\");

            // The controller receives this instance directly, because instanceOfCore is not yet
            // assigned while the constructor runs.
            amplitudeControler = new AmplitudeControler(this);
        }
        /// <summary>
        /// Runs on the finalizer thread when the instance is collected, and clears temporary files
        /// there as well.
        /// </summary>
        ~Core()
        {
            deleteUnusedFiles();
        }
        #endregion
        #region Getters and Setters
        public String StartUpPath
        {
            get
            {
                return Application.StartupPath;
            }
        }
        #endregion

        /// <summary>
        /// The first call creates the instance. Later calls return the same one. There is no
        /// locking.
        /// </summary>
        public static Core getCore()
        {
            if (instanceOfCore == null)
            {
                instanceOfCore = new Core();
            }
            return instanceOfCore;
        }


        public void deleteUnusedFiles()
        {
            string sp = Path.GetTempPath();
            sp.Replace("\\\\", "\\");
            sp.Replace("\\", "\\\\");
            sp += "\\alenka_data\\";
            // Ensures the folder exists, so GetFiles does not throw on a first run.
            Directory.CreateDirectory(sp);

            string fileName;
            string[] fileList = System.IO.Directory.GetFiles(sp);
            for (int i = 0; i < fileList.Length; i++)
            {
                fileName = fileList[i];
                // The comparison ignores case, so ".tmp" and ".TMP" both match. Other files are
                // kept.
                if (fileName.ToUpper().EndsWith(".TMP"))
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch (Exception)
                    {
                        // Locked or undeletable files are logged and skipped, so cleanup never
                        // aborts midway.
                        Console.WriteLine("Failed to delete file " + fileName);
                    }
                }
            }
        }



        /// <summary>
        /// Načte soubor typu GDF a nastaví zobrazení do výchozího stavu.
        /// </summary>
        public void loadFile(String file)
        {
            // Takes the text after the last dot, in lower case. With no dot the whole name is
            // used. Any extension other than gdf leaves all state unchanged.
            String filetype = file.Substring(file.LastIndexOf(".") + 1, file.Length - file.LastIndexOf(".") - 1).ToLower();
            if (filetype.Equals("gdf"))
            {
                // Assigned through the field so the zoom-around-point shift in timeScale does not
                // run.
                this.time_scale = 10.73f;
                this.amplitudeControler.SetDefault();
                // Assigned through the field too, so a new file starts at 0 and is not clamped
                // against the previous file's length.
                this.time_offset_x = 0f;
                EegEvents.Clear();
                if (gdf != null)
                {
                    gdf.CloseFile();
                    // Montages are cleared only when a previous file was open.
                    Settings.montage_list.Clear();
                }
                deleteUnusedFiles();
                gdf = new GDFFile(file);
                gdf.readFile();
            }
        }

        public bool LoadSettings(String filePath, Boolean clearColors)
        {
            // The global settings object is replaced even when Load returns false.
            Settings.userSettings = new UserSettings(filePath);
            return Settings.userSettings.Load(clearColors);
        }
        public void SaveSettings(String filePath)
        {
            // Saves through a separate object. Settings.userSettings is not changed.
            UserSettings us = new UserSettings(filePath);
            us.Save();
        }

        

        public void safeToFile()
        {
        }

        /// <summary>
        /// Metoda přijímající požadavek na použití instance Filter f.
        /// </summary>
        /// <param name="f">Filter obsahující akci, která má být provedena.</param>
        public void useFilter(Filter f)
        {
        }




        public Signal getSignal(int index)
        {
            // Requires activeMontage to be set.
            return activeMontage.getSignal(index);
        }

        public Signal[] getSignals(bool allSignals = false)
        {
            Signal[] sigs;
            if (allSignals)
            {
                // Returns the file signals first, then every non-null montage signal of every
                // montage. Requires currentFile.
                sigs = currentFile.getSignals();
                List<Signal> sigList = sigs.ToList<Signal>();
                foreach (Montage m in Settings.montage_list)
                {
                    foreach (MontageSignal ms in m.trace_list)
                    {
                        if (ms.signal != null)
                        {
                            sigList.Add(ms.signal);
                        }
                    }
                }
                return sigList.ToArray();
            }
            if (activeMontage != null)
            {
                List<Signal> sigList = new List<Signal>();

                foreach (MontageSignal ms in activeMontage.trace_list)
                {
                    // Null montage signals are added as they are. Returns null when no montage is
                    // active.
                    sigList.Add(ms.signal);
                }

                return sigList.ToArray();
            }
            return null;
        }

        public Signal[] getActiveSignals()
        {
            if (activeMontage != null)
            {
                List<Signal> sigList = new List<Signal>();
                try
                {
                    foreach (MontageSignal ms in activeMontage.trace_list)
                    {
                        // A null signal ends the loop at the catch. Signals collected before it
                        // are still returned.
                        if (ms.signal.active)
                        {
                            sigList.Add(ms.signal);
                        }
                    }
                }
                catch (NullReferenceException nre)
                {
                    Console.WriteLine("Nejsou vygenerovany signaly pro danou montaz.");
                }

                return sigList.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Vrátí ID pro další signál.
        /// </summary>
        /// <returns></returns>
        public int getFreeSignalID()
        {
            int highest_id = 1;

            if (Settings.montage_list.Count > 0)
            {
                foreach (Montage m in Settings.montage_list)
                {
                    if (m.trace_list.Count > 0)
                    {
                        // Only the last trace of each montage is checked, so trace_list is assumed
                        // to be in ascending id order. Montages ending at 5 and 12 give 13.
                        if (m.trace_list[m.trace_list.Count - 1].id >= highest_id)
                        {
                            highest_id = m.trace_list[m.trace_list.Count - 1].id + 1;
                        }
                    }
                }
            }
            else
            {
                Signal[] sigs = this.getSignals(true);
                if (sigs != null)
                {
                    // Without montages, the next ID follows the last file signal's ID.
                    highest_id = sigs[sigs.Length - 1].ID + 1;
                }
            }
            return highest_id;
        }

        /// <summary>
        /// Registruje novy view.
        /// </summary>
        /// <param name="v">Instance view.</param>
        /// <returns></returns>
        public bool registerView(View v)
        {
            // View names are unique keys. A duplicate returns false and adds no menu item.
            if (!views.ContainsKey(v.name))
            {
         views.Add(v.name, v);

         ToolStripMenuItem viewMenuItem = new ToolStripMenuItem();
         // Requires the main window to exist. The item starts disabled.
         BaseWindow.baseWindow.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { viewMenuItem });
         viewMenuItem.Name = "ViewToolStripMenuItem"+v.name;
         viewMenuItem.Size = new System.Drawing.Size(152, 22);
         viewMenuItem.Text = v.name;
         viewMenuItem.Enabled = false;
         viewMenuItem.Click += new System.EventHandler(v.clickOnMenu);

         return true;

            }
            return false;
        }

        public void removeView(View v)
        {
            if (views.ContainsKey(v.name))
            {
                // The menu item added at registration goes with the dictionary entry.
                views.Remove(v.name);
                BaseWindow.baseWindow.viewToolStripMenuItem.DropDownItems.RemoveByKey("ViewToolStripMenuItem" + v.name);
            }
            return;
        }

        public View getView(string name)
        {
            // Throws KeyNotFoundException for an unregistered name.
            return views[name];
        }

        /// <summary>
        /// Prinuti ke vsem zarzenym view aktualizovat sve vykresleni.
        /// </summary>
        /// <param name="osy">bool - Zda se ma aktualizovat i osa Y.</param>
        /// <returns></returns>
        public void updateViews(bool osy = false)
        {
            // Views must not register or remove views during update, because changing the
            // dictionary while enumerating throws.
            foreach (KeyValuePair<string, View> v in views)
            {
                v.Value.update(osy);
            }
        }

        /// <summary>
        /// Zjisti zda je mozne mit sesynchronizovany obsah pohledu. v jednom souboru muze existovat jen jedna montaz.
        /// </summary>
        /// <returns></returns>
        public bool synchronizeViews()
        {
            return true;
        }

        /// <summary>
        /// Prida zaznam do historie zmen.
        /// </summary>
        /// <param name="str"></param>
        public void addToHistory(String str)
        {
            BaseWindow.baseWindow.addToHistory(str);
            Console.WriteLine(str);
        }

        /// <summary>
        /// Vrati volné místo pro montáž v seznamu montáží
        /// </summary>
        /// <returns></returns>
        public int getFreeMontageID()
        {
            // The next ID follows the last montage's ID, so the list is assumed ordered by id. IDs
            // 1, 2, 4 give 5.
            if (Settings.montage_list != null && Settings.montage_list.Count > 0)
            {
                return Settings.montage_list[Settings.montage_list.Count - 1].id + 1;
            }
            else
            {
                return 1;
            }
        }

        public bool synchronizedContent
        {
            // Reads and writes the checkbox directly. Requires the main window and its UI thread.
            get { return BaseWindow.baseWindow.synchronizeBox.Checked; }
            set { BaseWindow.baseWindow.synchronizeBox.Checked = value;}
        }

        public void InitializeViews()
        {
            // Values are copied first, so a view may register or remove views during
            // initialization.
            List<View> values = views.Values.ToList();
            foreach (View value in values)
            {
                value.initializeView();
            }
        }

        

    } // end of class Core


}
