/*
 * Answers per-product questions about a codeplug's layout and binary format: partition maps, byte
 * order, checksum use, supported codeplug versions, MVO entries and fix-ups before unpacking or
 * after compiling. Abstract members are supplied per product. Virtual ones return pass-through or
 * fixed defaults, such as handing a PBA back unchanged. The shared concrete logic is
 * GetValueChoiceMap. It asks the ConstManager registered for this class's pacType for its
 * assemblies, then reflects a value list out of the constant type named ConstNamespacePrefix plus
 * the requested map name.
 */
using BL.Compile.Interface;
using BL.Core.Interface;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace BL.RFHooks
{
    public abstract class CompileManager : IRFHandler
    {
        public virtual string Name
        {
            get
            {
                return "CompileManager";
            }
        }

        private RepositoryManager _repositoryManager;

        /// <summary>
        /// Selects which ConstManager GetValueChoiceMap takes its constant assemblies from.
        /// </summary>
        protected abstract PACType pacType { get; }

        // Return the mapping from partition type to partition index.
        // If the value is 0, then it means the product doesn't have this kind of partition.
        // If the value is not 0, then use the value directly
        protected abstract Dictionary<PartitionType, int> GetPartitionMap(ProductFamily productFamily);

        public abstract bool IsBigEndian(ProductFamily productFamily);

        public abstract bool ChecksumValidation(ProductFamily productFamily);

        public abstract int GetPartitionValueByName(ProductFamily productFamily, string partName);

        public abstract int GetPartitionNameByValue(ProductFamily productFamily, int partValue);

        public abstract int GetCPLayoutStdByProductFamilty(ProductFamily productFamily);

        /// <summary>
        /// The default uses the enum member's name, so a family without an override maps to a
        /// layout named exactly after its ProductFamily value.
        /// </summary>
        public virtual string GetMappedCPLayoutByProductFamily(ProductFamily productFamily)
        {
            return productFamily.ToString();
        }

        public abstract string GetModelNumberFieldName(ProductFamily productFamily);

        public virtual List<string> GetEditableFieldList(ProductFamily productFamily)
        {
            return new List<string>();
        }

        public virtual bool ContainIshIndicatorByPartition(ProductFamily productFamily, string partName)
        {
            return true;
        }

        public abstract MVOEntry BuildMVOEntryFromPBA(ProductFamily productFamily, PbaObject pba, ICallbackService service, DeviceInfo devInfo);

        public abstract void ProcessAppLicense(ProductFamily productFamily, MVOEntry mvoEntry);

        public virtual bool NeedFilterCPLayoutByMVO(ProductFamily productFamily)
        {
            return false;
        }

        public virtual bool RequireSpecialHandlingOnCompileResult(ProductFamily productFamily)
        {
            return false;
        }

        public virtual void SpecialHandlingOnCompileResult(ProductFamily productFamily, PbaObject pba, Dictionary<int, MemoryStream> compileResult) //<PartitionIndex, PartitionContent>
        {

        }

        public virtual MVOEntry BuildMVOEntryFromCPDocument(ICPDocument doc, ICallbackService service)
        {
            return null;
        }

        public virtual ICPWriter CreateCPWriter(ProductFamily productFamily, BL.Compile.Interface.DataContract.CPWriterContext context)
        {
            return null;
        }

        /// <summary>
        /// Pass-through default: the PBA given is the PBA returned, as in
        /// PBAData_Fixup_AfterCompile, so callers get their own object back unless a subclass
        /// substitutes another.
        /// </summary>
        public virtual PbaObject PBAData_Fixup_BeforeUnpacking(ProductFamily productFamily, PbaObject pba, Dictionary<int, BlockParamData> dictBlkParam)
        {
            return pba;
        }

        /// <summary>
        /// The default reads the version straight from the PBA's codeplug data and ignores devInfo
        /// and service; a PBA with null CodeplugData throws NullReferenceException.
        /// </summary>
        public virtual string GetSecurityPartitionVersion(ProductFamily productFamily, PbaObject pba, DeviceInfo devInfo, ICallbackService service)
        {
            return pba.CodeplugData.CPVersion;
        }

        public virtual PbaObject PBAData_Fixup_AfterCompile(ProductFamily productFamily, string version, PbaObject pba)
        {
            return pba;
        }

        public abstract void PreUnpackFixupHandling(IBLDocument doc, ICallbackService service);

        public abstract bool IsSupportedCPVersionForDecompile(ProductFamily productFamily, string CPVersion, ICallbackService service);

        public abstract bool IsSupportedCPVersionForCompile(ProductFamily productFamily, string CPVersion, ICallbackService service);

        public abstract bool IsSupportedLegacyCPVersionWoLayout(ProductFamily productFamily, string CPVersion, ICallbackService service);

        /// <summary>
        /// The default returns false for every block type list, so a product that validates block
        /// types must override it.
        /// </summary>
        public virtual bool ValidateCodeplugBlockType(ProductFamily productFamily, List<int> blockTypeList, PbaObject pba, ICallbackService service)
        {
            return false;
        }

        public virtual List<KeyValuePair<int, ValueChoiceInfo>> GetValueChoiceMap(string choicesMapName)
        {
            // The constants live in the ConstManager's assemblies, fetched through the factory for
            // this class's pacType, not in this class's own assembly.
            List<Assembly> ass = RFHandlerFactory.Instance().GetConstManager(pacType).GetAssemblies();
            Type constTypeOfcpLayout = null;
            foreach (Assembly assembly in ass)
            {
                // Prefix and map name are joined with no separator, so ConstNamespacePrefix must
                // carry its own trailing dot; the first assembly containing the type wins.
                constTypeOfcpLayout = assembly.GetType(this.ConstNamespacePrefix + choicesMapName);
                if (constTypeOfcpLayout != null)
                    break;
            }

            // No assembly has the type, so the call fails instead of returning an empty list.
            if (constTypeOfcpLayout == null)
                throw new Exception("cannotfind choicesMapName: " + choicesMapName);

            List<KeyValuePair<int, ValueChoiceInfo>> lov = new List<KeyValuePair<int, ValueChoiceInfo>>();
            // Every public static field of the type must hold a KeyValuePair<string, int?>; a
            // field of any other type makes the cast below throw InvalidCastException.
            FieldInfo[] fieldArray = constTypeOfcpLayout.GetFields(BindingFlags.Static | BindingFlags.Public);

            foreach (var field in fieldArray)
            {
                // The key becomes the display name and every choice starts visible; entries keep
                // the order in which GetFields returns the fields.
                ValueChoiceInfo choiceInfo = new ValueChoiceInfo() { Name = ((KeyValuePair<string, int?>)field.GetValue(null)).Key, Visibility = true };
                object value = ((KeyValuePair<string, int?>)field.GetValue(null)).Value;
                // A null value part aborts the whole map instead of being skipped, unlike
                // ConstManager.GetLovDicFromAssembly, which maps null to -1.
                if (value == null)
                    throw new Exception("invalid lov for " + choicesMapName);
                else
                    lov.Add(new KeyValuePair<int, ValueChoiceInfo>((int)Convert.ChangeType(value, typeof(int), CultureInfo.InvariantCulture), choiceInfo));
            }
            return lov;
        }

        public abstract string FormatCPVersionStrInPBA(ProductFamily productFamily, string ver);

        public void SetRepositoryManager(RepositoryManager repositoryManager)
        {
            _repositoryManager = repositoryManager;
        }

        public abstract int GetDynamicSize(ProductFamily productFamily, string version, PbaObject pba);

        /// <summary>
        /// Joined to choicesMapName in GetValueChoiceMap: prefix "A.B." with map "CLov" looks up
        /// the type "A.B.CLov".
        /// </summary>
        public abstract string ConstNamespacePrefix
        {
            get;
        }
    }
}
