/*
 * Bundles what a write-to-target step needs: the current PbaObject, codeplug and radio, and a
 * target given as a PbaObject or as a BL document, with its codeplug and device info. Each public
 * constructor first chains to the private one, which clears the target fields and the recover
 * flag, then fills its own subset and leaves the rest null or false. The first overload adds a
 * historical PbaObject, the second the recover-job flag, and the third a target document and radio
 * in place of a target PbaObject. Target members are internal, so only this assembly reads them.
 */
using BL.Core.Interface;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Compile.Interface
{
    //context passed to write target
    public class ContextForWriteTarget
    {
        private ContextForWriteTarget()
        {
            TargetPba = null;
            TargetDeviceInfo = null;
            TargetDoc = null;
            IsRecoverJob = false;
        }

        public ContextForWriteTarget(PbaObject currentPba, Codeplug currentCodeplug, PbaObject targetPba,
                                        PbaObject historicalPba, Codeplug targetCodeplug, DeviceInfo deviceInfo)
            : this()
        {
            CurrentPba = currentPba;
            CurrentCodeplug = currentCodeplug;

            // Only this overload sets the historical PbaObject; the other two leave it null.
            HistoricalPba_ForRestoreJob = historicalPba;

            TargetPba = targetPba;
            TargetCodeplug = targetCodeplug;
            TargetDeviceInfo = deviceInfo;
        }

        public ContextForWriteTarget(PbaObject currentPba, Codeplug currentCodeplug, PbaObject targetPba,
                                        Codeplug targetCodeplug, DeviceInfo deviceInfo, bool isRecoverJob)
            : this()
        {
            CurrentPba = currentPba;
            CurrentCodeplug = currentCodeplug;

            TargetPba = targetPba;
            TargetCodeplug = targetCodeplug;
            TargetDeviceInfo = deviceInfo;

            // Only this overload can set IsRecoverJob to true.
            IsRecoverJob = isRecoverJob;
        }

        public ContextForWriteTarget(PbaObject currentPba, Codeplug currentCodeplug,
                            IBLDocument targetDoc, Codeplug targetCodeplug, Radio radio, DeviceInfo deviceInfo)
            : this()
        {
            CurrentPba = currentPba;
            CurrentCodeplug = currentCodeplug;
            CurrentRadio = radio;
            TargetCodeplug = targetCodeplug;
            TargetDoc = targetDoc;
            TargetDeviceInfo = deviceInfo;
        }

        #region Readable properties

        public PbaObject CurrentPba { get; set; }

        public Codeplug CurrentCodeplug { get; set; }

        public Radio CurrentRadio { get; set; }

        #endregion


        #region internal properties

        internal PbaObject HistoricalPba_ForRestoreJob { get; set; }

        internal IBLDocument TargetDoc { get; set; }

        internal PbaObject TargetPba { get; set; }

        internal Codeplug TargetCodeplug { get; set; }

        internal DeviceInfo TargetDeviceInfo { get; set; }

        internal bool IsRecoverJob { get; set; }
        #endregion
    }
}
