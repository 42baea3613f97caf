/*
 * Static helpers that read a ContextForWriteTarget and answer questions about a write: its product
 * family, whether a part of the codeplug is marked unchanged, and what kind of job is running.
 * Protected getters each return a single context property so derived helpers can reuse them, and
 * only GetCodeplugVersion is virtual.
 */
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.Communication.CommonUtil;
using BL.Compile.Interface;
using BL.Compile.Interface.DataContract;
using CommonUtility;

namespace BL.Compile.Interface.Parameters
{
    public class ContextForWriteTargetHelper
    {
        protected static PbaObject GetTargetPbaObject(ContextForWriteTarget context)
        {
            return context.TargetPba;
        }
        protected static PbaObject GetHistoricalPbaObject(ContextForWriteTarget context)
        {
            return context.HistoricalPba_ForRestoreJob;
        }
        protected static DeviceInfo GetDeviceInfo(ContextForWriteTarget context)
        {
            return context.TargetDeviceInfo;
        }
        protected static IBLDocument GetBLDocument(ContextForWriteTarget context)
        {
            return context.TargetDoc;
        }
        protected static Codeplug GetTargetCodeplug(ContextForWriteTarget context)
        {
            return context.TargetCodeplug;
        }
        protected static Codeplug GetCurrentCodeplug(ContextForWriteTarget context)
        {
            return context.CurrentCodeplug;
        }
        protected static PbaObject GetCurrentPbaObject(ContextForWriteTarget context)
        {
            return context.CurrentPba;
        }
        
        public static ProductFamily GetProductFamily(ContextForWriteTarget context)
        {
            // The BL document's product line wins; device info is consulted only when no document
            // is set, and it must then be non-null.
            if (null != GetBLDocument(context))
            {
                return GetBLDocument(context).ProductLine;
            }
            return ProductFamilyConverter.FromCCCProductFamily(GetDeviceInfo(context).Family);
        }

     
        #region Codeplug Changed Indicator
        public static bool LP_NotChanged(ContextForWriteTarget context)
        {
            // Each NotChanged check is true only when ChangeIndicator is set, the bit with value 8
            // is clear and a current PBA exists. For example, ChangeIndicator 12 has that bit set
            // and gives false, while 4 gives true.
            bool ret = GetTargetCodeplug(context).ChangeIndicator != null;
            if (ret)
            {
                ret = (GetTargetCodeplug(context).ChangeIndicator & 8) == 0;
                if (ret)
                {
                    ret = context.CurrentPba != null;
                }
            }
            return ret;
        }

        public static bool TTS_NotChanged(ContextForWriteTarget context)
        {
            bool ret = GetTargetCodeplug(context).ChangeIndicator!=null;
            if (ret)
            {
                // Same pattern as above, using the bit with value 1024.
                ret = (GetTargetCodeplug(context).ChangeIndicator & 1024) == 0;
                if (ret)
                {
                    ret = context.CurrentPba != null;
                }
            }
            return ret;
        }

        public static bool VA_NotChanged(ContextForWriteTarget context)
        {
            bool ret = GetTargetCodeplug(context).ChangeIndicator != null;
            if (ret)
            {
                // Same pattern, using the bit with value 4, so ChangeIndicator 12 makes this check
                // false as well.
                ret = (GetTargetCodeplug(context).ChangeIndicator & 4) == 0;
                if (ret)
                {
                    ret = context.CurrentPba != null;
                }
            }
            return ret;
        }
        #endregion

        #region check conditions
        protected static bool IsNormalWriteJob(ContextForWriteTarget context)
        {
            // A write is treated as normal when the context carries a BL document.
            return GetBLDocument(context) != null;
        }
        public static bool IsRestoreJob(ContextForWriteTarget context)
        {
            PbaObject pbaObject = GetTargetPbaObject(context);
            // Needs a target PBA object whose IsRetoreJob flag is set; a missing PBA gives false.
            return pbaObject != null && pbaObject.IsRetoreJob;
        }
        public static bool IsRecoverJob(ContextForWriteTarget context)//backup and restore job.
        {
            return context.IsRecoverJob;
        }
        #endregion

        public virtual string GetCodeplugVersion(ContextForWriteTarget contextForWriteTarget)
        {
            // Read from the target codeplug, not the current one; overriding lets a subclass
            // report a different version.
            string codeplugVersion = GetTargetCodeplug(contextForWriteTarget).CodeplugVersion;
            return codeplugVersion;
        }
    }
}
