/*
 * Loads the empty sync map for a PAC type from XML embedded in this assembly and deserializes it
 * into a SyncTypesDescription. Callers reach it through a lazily created shared instance.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Text;
using System.Globalization;
using System.Reflection;
using System.Linq;
using Pritatro.CommonCPS.CommonContract;
using System.IO;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Pritatro.Common.CommonLib;
using Xml = System.Xml;

namespace Pritatro.Common.RadioSyncAlgorithm
{
    /// <summary>
    /// util to load the sync types description from the embedded resources.
    /// </summary>

    public class SyncTypesDescriptionHelper
    {
        static SyncTypesDescriptionHelper _Instance = null;

        private SyncTypesDescriptionHelper() { }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static SyncTypesDescriptionHelper Instance
        {
            get {
                // The instance is created on first access with no locking; the helper holds no
                // state, so any instance gives the same results.
                if (_Instance == null)
                {
                    _Instance = new SyncTypesDescriptionHelper();
                }

                return _Instance;
            }
        }
        /// <summary>
        /// Gets the sync types description.
        /// </summary>
        /// <param name="pacType">Type of the pac.</param>
        /// <returns></returns>
        public SyncTypesDescription GetSyncTypesDescription(PACType pacType)
        {
            Assembly assembly = Assembly.GetAssembly(this.GetType());
            // For a PACType named Foo, this looks for Foo_EmptySyncMapXML.xml.
            string resourceFileName = string.Format(CultureInfo.InvariantCulture, "{0}_EmptySyncMapXML.xml", pacType.ToString());
            SyncTypesDescription retVal = null;
            // Resources are matched by substring, so the resource name may carry a namespace
            // prefix. First throws InvalidOperationException when no resource matches and takes
            // the first in manifest order when several match.
            string resourceName = assembly.GetManifestResourceNames().First(name => name.Contains(resourceFileName));
            using (Stream s = EmbeddedResourceManager.GetStream(assembly, resourceName))
            using (StreamReader sr = new StreamReader(s, Encoding.UTF8))
            {
                // The whole stream is read as UTF-8 text before deserializing; a result of another
                // type becomes null through as.
                retVal = Serializer.Deserialize_DataContract_FromXML(sr.ReadToEnd(), typeof(SyncTypesDescription)) as SyncTypesDescription;
            }
            return retVal;
        }
    }
}
