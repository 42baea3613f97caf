using BL.Compile.Interface;
using BL.Core.Interface;
using BL.RFHooks;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;

namespace TELTERA.RadioFeatures.CompileLogic
{
    /// <summary>
    /// How TELTERA codeplugs are laid out: one partition of ISH 3.0 items, big-endian, each item with its
    /// structure indicator and CRC16.
    /// </summary>
    public class TELTERACompileManager : CompileManager
    {
        /// <summary>
        /// The radio's model number, which selects the model's CP layout: the field of the set VirtualRadioModel
        /// and the CP field of the block RadioInfo go by this name.
        /// </summary>
        private const string ModelNumberFieldName = "RadInfoGeneralModelNumber_A8539";

        protected override PACType pacType => PACType.TELTERA;

        protected override Dictionary<PartitionType, int> GetPartitionMap(ProductFamily productFamily)
        {
            return new Dictionary<PartitionType, int>
            {
                { PartitionType.Normal, (int)PartitionType.Normal },
            };
        }

        public override bool IsBigEndian(ProductFamily productFamily)
        {
            return true;
        }

        public override bool ChecksumValidation(ProductFamily productFamily)
        {
            return true;
        }

        /// <summary>
        /// The partition number of a partition type's name; 0 when the codeplug has no such partition.
        /// </summary>
        public override int GetPartitionValueByName(ProductFamily productFamily, string partName)
        {
            PartitionType type;
            int value;
            if (Enum.TryParse(partName, out type) && GetPartitionMap(productFamily).TryGetValue(type, out value))
            {
                return value;
            }
            return 0;
        }

        /// <summary>
        /// The partition type of a partition number; Unknown when the codeplug has no such partition.
        /// </summary>
        public override int GetPartitionNameByValue(ProductFamily productFamily, int partValue)
        {
            foreach (KeyValuePair<PartitionType, int> partition in GetPartitionMap(productFamily))
            {
                if (partition.Value == partValue)
                {
                    return (int)partition.Key;
                }
            }
            return (int)PartitionType.Unknown;
        }

        public override int GetCPLayoutStdByProductFamilty(ProductFamily productFamily)
        {
            return (int)CPLayout_Standard.ISH_Version_30;
        }

        public override string GetModelNumberFieldName(ProductFamily productFamily)
        {
            return ModelNumberFieldName;
        }

        /// <summary>
        /// The radio's family, its codeplug version and its model number, read from the PBA.
        /// </summary>
        public override MVOEntry BuildMVOEntryFromPBA(ProductFamily productFamily, PbaObject pba, ICallbackService service, DeviceInfo devInfo)
        {
            List<ICPFieldData> modelNumber = service.ExtractFieldValueFromPBA(productFamily, pba, ModelNumberFieldName, devInfo);
            return new MVOEntry
            {
                Productfamily = productFamily,
                Version = new BLVersion(CompileUtility.GetPbaCPVersion(pba)),
                ModelNumber = modelNumber.Count > 0 ? modelNumber[0].GetFieldValue<string>() : string.Empty,
                Options = new List<HOption>()
            };
        }

        /// <summary>
        /// TELTERA radios carry no application licences.
        /// </summary>
        public override void ProcessAppLicense(ProductFamily productFamily, MVOEntry mvoEntry)
        {
        }

        public override void PreUnpackFixupHandling(IBLDocument doc, ICallbackService service)
        {
        }

        public override bool IsSupportedCPVersionForDecompile(ProductFamily productFamily, string CPVersion, ICallbackService service)
        {
            return true;
        }

        public override bool IsSupportedCPVersionForCompile(ProductFamily productFamily, string CPVersion, ICallbackService service)
        {
            return true;
        }

        /// <summary>
        /// Every TELTERA codeplug has its layout.
        /// </summary>
        public override bool IsSupportedLegacyCPVersionWoLayout(ProductFamily productFamily, string CPVersion, ICallbackService service)
        {
            return false;
        }

        /// <summary>
        /// The PBA keeps the version as the document writes it ("R01.00.00").
        /// </summary>
        public override string FormatCPVersionStrInPBA(ProductFamily productFamily, string ver)
        {
            return ver;
        }

        /// <summary>
        /// TELTERA codeplugs have no dynamic-size blocks.
        /// </summary>
        public override int GetDynamicSize(ProductFamily productFamily, string version, PbaObject pba)
        {
            return 0;
        }

        public override string ConstNamespacePrefix => "TELTERA.RadioFeatures.Consts.";
    }
}
