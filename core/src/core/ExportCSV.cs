using System;
using System.IO;
using System.Linq;

namespace core
{
    /// <summary>
    /// Writes the events of the open recording to a ';'-separated file, one line per event.
    /// </summary>
    public class ExportCSV
    {
        private string fileName;

        public ExportCSV(string fileName)
        {
            this.fileName = fileName;
        }

        public void Export()
        {
            Core core = Core.getCore();
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                sw.WriteLine("ID;Type ID;Name;Label;Start;Duration;Note;Channels;Channel IDs");
                foreach (EEGEvent e in core.EegEvents)
                {
                    EEGEventDetail d = new EEGEventDetail(e);
                    sw.WriteLine(String.Join(";", new object[] { e.ID, d.typID, d.Name, d.typLabel, d.Position, d.Duration, d.Note, d.ChannelsNames, d.ChannelsIds }.Select(field)));
                }
            }
            core.addToHistory(core.EegEvents.Count + " events exported to " + fileName);
        }

        /// <summary>
        /// A field holding ';' or '"' is quoted, its quotes doubled, so it stays one field.
        /// </summary>
        private static string field(object o)
        {
            string s = Convert.ToString(o);
            return s.IndexOfAny(new[] { ';', '"' }) < 0 ? s : "\"" + s.Replace("\"", "\"\"") + "\"";
        }
    }
}
