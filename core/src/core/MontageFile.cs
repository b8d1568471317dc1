/*
 * Wraps a GDFFile behind the EegFile interface and passes nearly every call on to it: record
 * times, length, events, saving and closing. The constructor unwraps a MontageFile to its inner
 * GDFFile, so wrappers never nest. Signals come from the wrapped file unless the signals field is
 * set. findEvent searches the event list of the shared Core object rather than the file's own
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace core {
    public class MontageFile : EegFile {
        private String fileName;
        public GDFFile gdf;
        private ModularSignal[] signals;
        private Core core;

        private Boolean debugging = true;

        /// <summary>
        /// Any EegFile other than a MontageFile is cast to GDFFile, so any other type throws
        /// InvalidCastException. FileName starts as the wrapped file's name and can later change
        /// without touching the GDF file.
        /// </summary>
        public MontageFile(EegFile gdffile) {
            if (gdffile is MontageFile) {
                MontageFile m = (MontageFile)gdffile;
                this.gdf = m.gdf;
            } else {
                this.gdf = ((GDFFile)gdffile);
            }
            this.fileName = gdf.FileName;
            this.core = Core.getCore();
        }

        public DateTime getStartOfRecord() {
            return this.gdf.getStartOfRecord();
        }

        public DateTime getEndOfRecord() {
            return this.gdf.getEndOfRecord();
        }

        public int getLength() {
            return this.gdf.getLength();
        }

        public String FileName {
            set {
                this.fileName = value;
            }

            get {
                return this.fileName;
            }
        }
        /// <summary>
        /// Returns the first match in Core's order, or null.
        /// </summary>
        public EEGEvent findEvent(float position, float duration, int type) {
            // Events whose addingDone is set are skipped. The match needs exact float equality on
            // both position and duration, and the same type.
            foreach (EEGEvent e in this.core.EegEvents) {
                if (e.addingDone) continue;
                if (e.Position == position && e.Duration == duration && e.color.ID == type) return e;
            }
            return null;
        }
        public DateTime StartDateTime {
            get {
                return this.gdf.StartDateTime;
            }
        }

        public void saveFile(String fileName) {
            this.gdf.saveFile(fileName);
        }
        public Signal[] getSignals() {
            if (this.signals == null) {
                return this.gdf.getSignals();
            }

            return this.signals;
        }

        public Signal[] getActiveSignals() {
            List<Signal> list = new List<Signal>();

            foreach (Signal s in this.getSignals()) {
                if (s.active) list.Add(s);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Returns null for an index outside 0 to count - 1 instead of throwing.
        /// </summary>
        public Signal getSignal(int id) {
            
            if ((id < 0) ) return null;
            if (id > getSignals().Count() - 1) return null;

            return getSignals()[id];
        }

        public List<EEGEvent> getEvents() {
            return this.gdf.getEvents();
        }

        /// <summary>
        /// addEvent and removeEvent act on whatever list gdf.getEvents returns.
        /// </summary>
        public void addEvent(EEGEvent e) {
            this.gdf.getEvents().Add(e);
        }
        public void removeEvent(EEGEvent e) {
            this.gdf.getEvents().Remove(e);
        }
        
        
        
        public void initializeRecords() {

        }

        public void readFile() {

        }

        public void CloseFile() {
            this.gdf.CloseFile();
        }
    }
}
