/*
 * Holds one configuration entry read from XML attributes, giving a lookup key and the class and
 * assembly to load for it.
 */
using System.Xml.Serialization;

namespace BL.RFHooks
{
    public class RFConfigItem
    {
        [XmlAttribute("configName")]
        public string configName { get; set; }

        [XmlAttribute("className")]
        public string className { get; set; }

        [XmlAttribute("assemblyName")]
        public string assemblyName { get; set; }

        [XmlAttribute("pac")]
        public string pacName { get; set; }
    }
}
