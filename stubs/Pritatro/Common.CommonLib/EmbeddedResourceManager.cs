// Stand-in for the outside library Pritatro.Common.CommonLib: reads the embedded resources of an assembly by their
// manifest names, as streams or as objects through XmlSerializer.
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Pritatro.Common.CommonLib
{
    public static class EmbeddedResourceManager
    {
        #region public method
        /// <summary>
        /// The resource's stream; null when the assembly holds no resource of that name.
        /// </summary>
        public static Stream GetStream(Assembly assembly, string resourceName)
        {
            return assembly.GetManifestResourceStream(resourceName);
        }

        /// <summary>
        /// A reader of the resource's text; null when the assembly holds no resource of that name.
        /// </summary>
        public static StreamReader GetStreamReader(Assembly assembly, string resourceName)
        {
            Stream stream = GetStream(assembly, resourceName);
            return stream == null ? null : new StreamReader(stream);
        }

        /// <summary>
        /// The resource's XML read into a T; null when the assembly holds no resource of that name.
        /// </summary>
        public static T GetResource<T>(Assembly assembly, string resourceName) where T : class
        {
            using (Stream stream = GetStream(assembly, resourceName))
            {
                if (stream == null)
                    return null;

                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit };
                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                }
            }
        }
        #endregion
    }
}
