/*
 * Holds option-flag and folder-name constants, plus extension methods that answer null-tolerant
 * questions about an MVOEntry and collect a document's virtual recordsets. The MVO extensions turn
 * missing data into plain results (true, an empty string, null), so callers need not check for
 * null first. GetVirtualSets reads the configuration set and the radio set and returns their
 * definition records keyed by set name.
 */
using System;
using System.Collections.Generic;

using BL.Core.Interface;
using BL.Constructor.Interface;
using BL.Constructor.Attribute;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonLib.CommonLog;

namespace BL.Constructor.ModelTiering
{
    public static class ModelTieringConsts {
        #region "Option flag string"
        public const string STRING_OPTION_PORTABLE = "PORTABLE";
        public const string STRING_OPTION_MOBILE = "MOBILE";
#endregion
        public const string STRING_MODELTIERING_FOLDERNAME = "ModelTiering";

#region extensions
        /// <summary>
        /// Returns true for a null entry. It also returns true when the version is null or equals a
        /// new BLVersion, the options are null, and the model number is null or empty. Any one of
        /// those being set gives false.
        /// </summary>
        public static bool IsNoMVO(this MVOEntry mvo) {
            if (mvo != null) {
                if ((mvo.Version == null || mvo.Version == new BLVersion()) && (mvo.Options == null) && string.IsNullOrEmpty(mvo.ModelNumber)) {
                    return true;
                }
                return false;
            }
            return true;
        }

        public static string GetVersion(this MVOEntry mvo) {
            if (mvo !=null && mvo.Version!=null && mvo.Version.version!=null)
            {
                return mvo.Version.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null for a null entry and for the PROD_UNKNOWN and PROD_ALLFAMILY values, so a
        /// caller gets a value only for other families.
        /// </summary>
        public static ProductFamily? GetProductFamily(this MVOEntry mvo) {
            if (mvo != null && mvo.Productfamily!= ProductFamily.PROD_UNKNOWN && mvo.Productfamily != ProductFamily.PROD_ALLFAMILY )
            {
                return mvo.Productfamily;
            }

            return null;
        }
#endregion

        #region Constructors - Document Interface Extension functions

        /// <summary>
        /// Note: Here collects the two special recordset of ConfigurationSet + 1 preset RecSet: Radios.
        /// </summary>
        public static Dictionary<string, IRecord> GetVirtualSets(this IBLDocument doc)
        {
            // Returns null, not an empty dictionary, for a null document or one in AlignDB mode,
            // so callers must tell that case apart from an empty result.
            if (doc == null || (doc != null && doc.DocMode == DocMode.AlignDB))
            {
                return null;
            }

            var res = new Dictionary<string, IRecord>();

            var recSet = doc.ConfigurationSet;
            if (recSet != null)
            {
                var vm = (recSet as IRecSetInternal).DefRecord.GetRecSetByAbsOrRelPath("VirtualRadioModel") as IRecSetInternal;
                if (vm != null)
                {
                    res.Add("VirtualRadioModel", vm.DefRecord);
                }

                var vo = (recSet as IRecSetInternal).DefRecord.GetRecSetByAbsOrRelPath("VirtualRadioOptions") as IRecSetInternal;
                if (vo != null)
                {
                    res.Add("VirtualRadioOptions", vo.DefRecord);
                }

                // Radios is looked up only when a configuration set exists.
                var radios = doc.RadioSet as IRecSetInternal;
                if (radios != null)
                {
                    res.Add("Radios", radios.DefRecord);
                }
            }
            return res; 
        }
#endregion
    }
}
