/*
 * Stores an object's state in an XML string with a "Settings" root element. Marked properties go
 * under a "Properties" child through XmlSerializer2, and for forms the Bounds and WindowState
 * attributes are added. SettingsFromString reads the same layout back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FMXml;

namespace FMApp
{
    /// <summary>
    /// Keeps an object's [SerializableProperty] properties, and a form's window placement, in an XML string.
    /// </summary>
    public static class SettingsHelper
    {
        /// <summary>
        /// Used with the invariant culture, so the text reads back the same under any culture.
        /// </summary>
        private static readonly TypeConverter Converter = TypeDescriptor.GetConverter(typeof(Rectangle));

        /// <summary>The settings of o as an XML string.</summary>
        public static string SettingsToString(object o)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("Settings"));
            // Without a marked property no "Properties" element is written, and SettingsFromString
            // then skips loading properties.
            if (HasSettings(o.GetType()))
            {
                XmlSerializer2.Save(root, o, "Properties", o.GetType());
            }
            Form f = o as Form;
            if (f != null)
            {
                // While maximized or minimized, RestoreBounds holds the normal-state rectangle, so
                // restoring the form gives its normal size.
                Rectangle b = f.WindowState == FormWindowState.Normal ? f.Bounds : f.RestoreBounds;
                root.SetAttribute("Bounds", Converter.ConvertToInvariantString(b));
                // Minimized is saved as Normal so the form does not reopen minimized.
                root.SetAttribute("WindowState", (f.WindowState == FormWindowState.Minimized ? FormWindowState.Normal : f.WindowState).ToString());
            }
            return doc.OuterXml;
        }

        /// <summary>Restores what SettingsToString wrote; null, empty or malformed text changes nothing.</summary>
        public static void SettingsFromString(object o, string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            // No DTDs or external entities are fetched while parsing.
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(s);
            }
            catch (XmlException)
            {
                return;
            }
            XmlElement root = doc.DocumentElement;
            if (root["Properties"] != null)
            {
                XmlSerializer2.Load(root["Properties"], o, o.GetType());
            }
            Form f = o as Form;
            if (f == null)
            {
                return;
            }
            Rectangle r = root.HasAttribute("Bounds") ? (Rectangle)Converter.ConvertFromInvariantString(root.GetAttribute("Bounds")) : Rectangle.Empty;
            // Applied only with a positive size that overlaps some screen's working area: for
            // example, (5000, 0, 400, 300) with a single 1920×1080 screen is ignored, and the form
            // opens at its default position.
            if (r.Width > 0 && r.Height > 0 && Screen.AllScreens.Any(sc => sc.WorkingArea.IntersectsWith(r)))
            {
                // Manual start position keeps StartPosition (e.g. CenterParent) from overriding
                // these bounds when the form is shown.
                f.StartPosition = FormStartPosition.Manual;
                f.Bounds = r;
            }
            FormWindowState ws;
            // A missing attribute reads as "" and fails to parse, leaving the window state
            // unchanged.
            if (Enum.TryParse(root.GetAttribute("WindowState"), out ws))
            {
                f.WindowState = ws;
            }
        }

        private static bool HasSettings(Type t)
        {
            // Any instance property, public or not, carrying the attribute, inherited attribute
            // declarations included.
            return t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Any(p => Attribute.IsDefined(p, typeof(SerializablePropertyAttribute), true));
        }
    }
}
