/*
 * Reads and writes the user's event types and montages as XML. Save writes a "settings" root
 * holding one eventType element per entry of Settings.EVENT_COLORS and one montage element per
 * montage of Settings.montage_list, each montage holding trace and macro children; Load reads back
 * those same element and attribute names. Load parses the whole file before it touches Settings,
 * so a file that cannot be read changes nothing. After the types are loaded, every open event is
 * pointed at the type with its ID.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace core
{
    /// <summary>
    /// Personal settings in a .stgs file (XML): the event types of Settings.EVENT_COLORS and the
    /// montages of Settings.montage_list with their traces and macros.
    /// </summary>
    public class UserSettings
    {
        private string filePath;

        public UserSettings(string filePath)
        {
            this.filePath = filePath;
        }

        /// <summary>
        /// Adds the stored event types (with clearColors, in place of the current ones) and the
        /// stored montages whose label is not in the list yet. False when the file is missing or
        /// unreadable.
        /// </summary>
        public bool Load(bool clearColors)
        {
            XElement root;
            try
            {
                // Any exception from XDocument.Load, such as a missing file or malformed XML,
                // becomes a false result here, before any setting is changed.
                root = XDocument.Load(filePath).Root;
            }
            catch (Exception)
            {
                return false;
            }
            // Clearing waits until the parse has succeeded, so a failed load never leaves the type
            // list empty.
            if (clearColors) Settings.EVENT_COLORS_STRUCT.Clear();
            foreach (XElement t in root.Elements("eventType"))
            {
                // The int and bool casts throw when an attribute is absent or not a number. They
                // run outside the try, so such an exception reaches the caller after the earlier
                // elements have already been added.
                EventColor ec = new EventColor((int)t.Attribute("r"), (int)t.Attribute("g"), (int)t.Attribute("b"), (int)t.Attribute("opacity"), (string)t.Attribute("name"));
                ec.ID = (int)t.Attribute("id");
                ec.Label = (string)t.Attribute("label");
                ec.isShown = (bool)t.Attribute("shown");
                Settings.addColor(ec);
            }
            // the events take the loaded types of their IDs
            foreach (EEGEvent e in Core.getCore().EegEvents) e.color = Settings.EVENT_COLOR(e.color.ID);
            foreach (XElement m in root.Elements("montage"))
            {
                string label = (string)m.Attribute("label");
                // A stored montage whose label is already listed is skipped, so loading never
                // replaces a montage that is already present.
                if (Settings.montage_list.Any(mo => mo.Label == label)) continue;
                Montage montage = new Montage(label, (int)m.Attribute("id"));
                foreach (XElement t in m.Elements("trace"))
                {
                    MontageSignal ms = new MontageSignal((int)t.Attribute("traceID"), (int)t.Attribute("id"), (string)t.Attribute("formula"), (string)t.Attribute("label"));
                    // The color is stored as ToArgb, so FromArgb restores alpha as well as RGB.
                    ms.setColor(Color.FromArgb((int)t.Attribute("color")));
                    montage.addTrace(ms);
                }
                foreach (XElement mf in m.Elements("macro"))
                {
                    montage.addMacro(new MacroFormula((string)mf.Attribute("name"), (string)mf.Attribute("formula")));
                }
                Settings.addMontage(montage);
            }
            return true;
        }

        public void Save()
        {
            XElement root = new XElement("settings");
            foreach (EventColor ec in Settings.EVENT_COLORS)
            {
                // XAttribute rejects a null value, so a null Name or Label is written as "" and
                // comes back as "" rather than null.
                root.Add(new XElement("eventType", new XAttribute("id", ec.ID), new XAttribute("name", ec.Name ?? ""),
                    new XAttribute("label", ec.Label ?? ""), new XAttribute("r", (int)ec.r), new XAttribute("g", (int)ec.g),
                    new XAttribute("b", (int)ec.b), new XAttribute("opacity", (int)ec.opacity), new XAttribute("shown", ec.isShown)));
            }
            foreach (Montage m in Settings.montage_list)
            {
                XElement me = new XElement("montage", new XAttribute("id", m.id), new XAttribute("label", m.Label));
                foreach (MontageSignal ms in m.trace_list)
                {
                    me.Add(new XElement("trace", new XAttribute("traceID", ms.traceID), new XAttribute("id", ms.id),
                        new XAttribute("label", ms.label ?? ""), new XAttribute("formula", ms.getFormula() ?? ""), new XAttribute("color", ms.color.ToArgb())));
                }
                foreach (MacroFormula mf in m.macro_list)
                {
                    me.Add(new XElement("macro", new XAttribute("name", mf.Name), new XAttribute("formula", mf.Formula ?? "")));
                }
                root.Add(me);
            }
            // XDocument.Save overwrites an existing file at filePath.
            new XDocument(root).Save(filePath);
        }
    }
}
