/*
 * Plain property bags: CompileResult carries a packed PBA object and packed XML text, and
 * ExportXMLArgs groups the configuration, device info, radio-and-codeplug pair, prepack handler
 * and raw PBA bytes for an export.
 */
using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.Communication.CommonUtil;

namespace BL.Compile.Interface.DataContract
{
    public class CompileResult
    {
        public PbaObject PackedPBA { get; set; }
        public String PackedXML { get; set; }
        
    }
    public class ExportXMLArgs
    {
        public Configuration Config { get; set; }
        public DeviceInfo DevInfo { get; set; }
        public KeyValuePair<Radio, Codeplug> EMRadioOnServer { get; set; }
        public PrepackHandler PreHandler { get; set; }
        public Byte[] PbaData { get; set; }
    }
}
