/*
 * Static helpers: parse comma-separated ProductFamily names into one flag value, test it against a
 * document's product line, deep-clone objects through a BinaryFormatter round trip, and tell the
 * two root set names apart from ordinary set names.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using BL.Compile.Interface;
using BL.Core.Interface;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Trace = System.Diagnostics.Trace;

namespace BL.Compile.Definitions
{
    public static class CompileHelper
    {
        public static ProductFamily ParseProductFamily(string strProductFamily)
        {
            // A null or empty input returns ProductFamily.None.
            ProductFamily productFamily = ProductFamily.None;
            if (!string.IsNullOrEmpty(strProductFamily))
            {
                foreach (string ps in CompileUtility.TrimSpaceForStringArray(strProductFamily.Split(',')))
                {
                    ProductFamily pf = ProductFamily.None;
                    // Any part that does not parse as a ProductFamily throws. This TryParse
                    // overload is case-sensitive.
                    if (!System.Enum.TryParse(ps, out pf))
                    {
                        throw new System.Exception("invalid format for ProductFamily");
                    }
                    // Parts are OR-ed together, so two names give the union of their flags.
                    productFamily |= pf;
                }
            }
            return productFamily;
        }

        public static bool IsProductFamilyCompatibleWithDoc(this ProductFamily pf, IBLDocument doc)
        {
            // True when pf and the document's ProductLine share at least one flag. None is
            // compatible with nothing.
            return ((pf & doc.ProductLine) != 0);
        }

        public static T Clone<T>(T ob)
        {
            // Every type in ob's object graph must be serialisable, or Serialize throws. The error
            // is traced and then rethrown.
            IFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();
            object actualORobject = null;
            try
            {
                stream.Position = 0;
                formatter.Serialize(stream, ob);
                stream.Position = 0;
                actualORobject = formatter.Deserialize(stream);
            }
            catch (System.Exception e)
            {
                Trace.WriteLine(string.Format("Error in ObjectClone. {0}", e.Message));
                throw;
            }
            finally
            {
                // Closing in finally releases the stream on both the success path and the error
                // path.
                stream.Close();
            }

            return (T)actualORobject;
        }

        /// <summary>
        /// this is used to provide a external data like [Radios] [Configs] to be compiled,
        /// The logger should only compile data by Ish setNames
        /// </summary>
        public static bool IsNotRootSet(this string name)
        {
            // Exact, case-sensitive comparison; a null name is not a root set and returns true.
            if (name != "Radios" && name != "Configs")
            {
                return true;
            }
            return false;
        }
    }
}
