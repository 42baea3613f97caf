/*
 * Loads and saves a dashboard layout XML file with XmlSerializer. Dashboard holds one panel, and
 * the panel holds repeated app widget entries and shortcut groups of app links. Serialize writes
 * the whole object graph to a path, and Deserialize rebuilds it from one.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace TELTERA.Utility
{
    public class SimpleTouchSerializer
    {
        public void Serialize(Dashboard dashbord, string path)
        {
            // Mapping the namespace to an empty prefix makes it the default namespace, so elements
            // carry no prefix, and the usual xsi/xsd declarations are left out.
            XmlSerializerNamespaces names=new XmlSerializerNamespaces();
            names.Add("", "http://schemas.android.com/apk/res/com.ralromex.simpletouch");
            XmlSerializer serializer = new XmlSerializer(typeof(Dashboard));
            // append=false overwrites any existing file, and UTF8Encoding(false) writes UTF-8
            // without a byte-order mark.
            using (TextWriter writer = new StreamWriter(path, false, new System.Text.UTF8Encoding(false)))
            {
                serializer.Serialize(writer, dashbord,names);
            }
        }
        /// <summary>
        /// Parse errors and missing files are not caught, so they reach the caller as exceptions.
        /// </summary>
        public Dashboard Deserialize(string path)
        {
            Dashboard dashbord=null;
            XmlSerializer serializer = new XmlSerializer(typeof(Dashboard));
            using (TextReader reader = new StreamReader(path))
            {
                dashbord = (Dashboard)serializer.Deserialize(reader);
            }
            return dashbord;
        }
    }

    [Serializable]
    [XmlRoot("dashboard", Namespace = "http://schemas.android.com/apk/res/com.ralromex.simpletouch",IsNullable =false)]
       public class Dashboard
    {
        [XmlElement("dashboardpanel")]
        public DashboardPanel dashboardpanel { get; set; }

    }
    [Serializable]
     public class DashboardPanel
    {
        /// <summary>
        /// With XmlElement on an array, the items appear as repeated appwidget elements directly
        /// under dashboardpanel, with no wrapper element; if there are none, the array stays null.
        /// </summary>
        [XmlElement("appwidget")]
        public Appwidget[] appwidget { get; set; }

        [XmlElement("shortcutsIO")]
        public ShortcutsIO[] shortcutsIO { get; set; }
    }
    [Serializable]
    public class Appwidget
    {
        [XmlAttribute("packageName")]
        public string packageName { get; set; }
        [XmlAttribute("className")]
        public string className { get; set; }
        /// <summary>
        /// spanY is stored as text, so a non-numeric value is read without error.
        /// </summary>
        [XmlAttribute("spanY")]
        public string spanY { get; set; }
    }
    public class ShortcutsIO
    {
        /// <summary>
        /// The applink entries repeat directly inside each shortcutsIO element.
        /// </summary>
        [XmlElement("applink")]
        public Applink[] Applinks{ get; set; }
    }
    [Serializable]
    public class Applink
    {
        [XmlAttribute("packageName")]
        public string packageName { get; set; }
        [XmlAttribute("className")]
        public string className { get; set; }
    }
   
}
