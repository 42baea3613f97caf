// Stand-in for the radio that a cruncher job of the host program's command line runner (version, read, write, create)
// talks to: the radio is a device and is not rebuilt. The stand-in radio is the device info it reports and the
// codeplug (PBA) it holds, kept in memory while the tool runs; a write puts them on it from the job's own data. The
// BL side of each job runs as the program runs it: the BL's write and read of a radio (CompileIntegration) and the
// product line's CMDBLL logic.
using System;
using System.Collections.Generic;
using System.IO;
using BL.Compile.Interface;
using BL.Core.Interface;
using BL.Operations;
using BL.RFHooks;
using BL.Utility;
using Pritatro.Common.CommonLib;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Common.CommonUtility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace RadioFeatures.TestTool
{
    public class CommandLine
    {
        #region private member
        private readonly string arguments;
        private readonly int timeoutSeconds;
        private readonly Action<string> output;

        /// <summary>The stand-in radio: the device info it reports and the codeplug it holds; null until a write.</summary>
        private static DeviceInfo radioDeviceInfo;
        private static byte[] radioCodeplug;
        #endregion

        public CommandLine(string arguments, int timeoutSeconds, Action<string> output)
        {
            this.arguments = arguments;
            this.timeoutSeconds = timeoutSeconds;
            this.output = output;
        }

        #region public method
        /// <summary>
        /// Runs the job on its cruncher file and writes the job's result back into it; wait: return only when the job
        /// is done (a job here is done when Do returns).
        /// </summary>
        public void Do(CruncherWorkObject work, bool wait)
        {
            if (!File.Exists(work.filePath))
            {
                throw new FileNotFoundException("No cruncher file", work.filePath);
            }
            CruncherData cruncherData = ObjectSeralizeUtility.DeserializeFromFile<CruncherData>(work.filePath);
            if (output != null)
            {
                output(string.Format("{0} {1} {2}", work.cmdType, work.filePath, arguments));
            }
            ProductFamily productFamily = (ProductFamily)cruncherData.Radio.ProductFamily.Value;
            CMDBLLLogicManager logic = RFHandlerFactory.Instance().GetCMDBLLLogicManager(productFamily.Convert());
            KeyValuePair<Radio, Codeplug> radio = new KeyValuePair<Radio, Codeplug>(cruncherData.Radio, cruncherData.Codeplug);
            switch (work.cmdType)
            {
                case JType.Version:
                    DeviceInfo versionInfo = ConnectedRadio(work.cmdType);
                    logic.PopulateDBColumnsFromDeviceInfo(cruncherData, versionInfo);
                    if (output != null)
                    {
                        output(string.Format("{0} {1} {2} {3}", versionInfo.Family, versionInfo.ModelNumber, versionInfo.SerialNumber, versionInfo.CodeplugVersion));
                    }
                    break;
                case JType.Read:
                    DeviceInfo readInfo = ConnectedRadio(work.cmdType);
                    PbaObject pba = PbaObject.DeserializeFromBytes(radioCodeplug, false);
                    CompileIntegration.SingleInstance.ReadRadio(pba, readInfo, radio, null);
                    logic.PopulateDBColumnsAfterRead(cruncherData, pba, readInfo);
                    cruncherData.arvFile = CombineTool.Encode(radioCodeplug, readInfo);
                    break;
                case JType.Write:
                    ResultOfExportPBA written = CompileIntegration.SingleInstance.WriteRadio(cruncherData.Configuration, radioDeviceInfo, radio, null, null);
                    DeviceInfo writtenInfo = DeviceInfoOf(written.BLDocument, cruncherData.Radio, logic);
                    Codeplug current = cruncherData.LastCodeplug ?? (Codeplug)Activator.CreateInstance(cruncherData.Codeplug.GetType());
                    PbaObject currentPba = radioCodeplug == null ? null : PbaObject.DeserializeFromBytes(radioCodeplug, false);
                    logic.ProcessFileItemBeforeWrite(new ContextForWriteTarget(currentPba, current, written.BLDocument, cruncherData.Codeplug, cruncherData.Radio, writtenInfo), written.PbaObject);
                    radioCodeplug = written.PbaObject.SerializeToBytes();
                    radioDeviceInfo = writtenInfo;
                    break;
                case JType.Create:
                    ResultOfExportPBA created = CompileIntegration.SingleInstance.WriteRadio(cruncherData.Configuration, null, radio, null, null);
                    cruncherData.pbaFile = CombineTool.Encode(created.PbaObject.SerializeToBytes(), DeviceInfoOf(created.BLDocument, cruncherData.Radio, logic));
                    break;
            }
            ObjectSeralizeUtility.SerializeToFile(work.filePath, cruncherData);
        }
        #endregion

        #region private method
        /// <summary>
        /// The device info of the stand-in radio; a job finds no radio until a write has put a codeplug on it.
        /// </summary>
        private DeviceInfo ConnectedRadio(JType cmdType)
        {
            if (radioCodeplug == null)
            {
                throw new InvalidOperationException(string.Format("The {0} job finds no radio (timeout {1} s): no write job has put a codeplug on it.", cmdType, timeoutSeconds));
            }
            return radioDeviceInfo;
        }

        /// <summary>
        /// The device info of a radio that holds the document's codeplug: as the product line's CMDBLL logic makes it
        /// from the document, with the identity of the job's radio row.
        /// </summary>
        private static DeviceInfo DeviceInfoOf(IBLDocument doc, Radio radio, CMDBLLLogicManager logic)
        {
            DeviceInfo deviceInfo = logic.GenerateDeviceInfofromBLDocument(doc);
            deviceInfo.ModelNumber = radio.ModelNumber;
            deviceInfo.SerialNumber = radio.SerialNumber;
            return deviceInfo;
        }
        #endregion
    }
}
