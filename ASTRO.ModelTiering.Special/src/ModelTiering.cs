using System.Collections.Generic;
using System.Linq;
using BL.Constructor.Interface;
using BL.Constructor.ModelTiering;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace ASTRO.ModelTiering.Special
{
    /// <summary>
    /// Applies the model tiering of one MVO to the nodes of a document, through the tiering engine of the product
    /// line that Init names. With no MVO (NOMVO) only the product family tiers. The product lines built on it set
    /// their ProductFamily and call Init from their constructor (doc, mvo, action), which the loader calls.
    /// </summary>
    public abstract class ModelTiering : ModelTieringBase, IModelTiering
    {
        private PACType pac;
        private MVOEntry mvo;

        protected void Init(PACType pac, IBLDocument doc, MVOEntry mvo, ActionTypes action)
        {
            this.pac = pac;
            this.mvo = mvo;
            actionType = action;
            isNoMVO = mvo.IsNoMVO();
            mte = Tiering.CreateEngine(pac, mvo);
        }

        protected override PACType CurPac
        {
            get { return pac; }
        }

        public static MVOEntry CreateEntry(ProductFamily productFamily, BLVersion version, RegionName region, string modelNumber)
        {
            return new MVOEntry { Productfamily = productFamily, Version = version, Region = region, ModelNumber = modelNumber };
        }

        protected override void ProcessDefaultValuesPerRecord(IField blField)
        {
            SetDefaultValuePerRecords(blField, mte.ModelTieringData.DefaultValuesPerRecords);
        }

        public void ProcessField(IField blField)
        {
            ProcessFieldInternal(blField, true);
        }

        public void ProcessRecordset(IRecSet blRecset)
        {
            ProcessRecset(blRecset);
        }

        public void ProcessSpecailRecordset(IRecSet blRecset)
        {
            ProcessRecset(blRecset);
        }

        #region PCI
        /// <summary>
        /// The criterion the engine adds to each PCI field: its minimum host version.
        /// </summary>
        private const string FirmwareVersionCriterion = "FIRMWARE_VERSION";

        /// <summary>
        /// The PCI fields whose minimum host version (the criterion "FIRMWARE_VERSION", version) the given host
        /// version reaches, with the bit set.
        /// </summary>
        public List<KeyValuePair<string, bool>> GetPCIBitsToBeSet(string strHostVersion)
        {
            var hostVersion = new BLVersion(strHostVersion);
            return mte.PCIFieldsAndUpdateCriteria
                .Where(kv => kv.Value.Any(criteria => criteria[0] == FirmwareVersionCriterion && !(hostVersion < new BLVersion(criteria[1]))))
                .Select(kv => new KeyValuePair<string, bool>(kv.Key, true)).ToList();
        }

        public List<KeyValuePair<string, bool>> GetPCIBitsForDepotCPCreation(string strHostVersion)
        {
            return GetPCIBitsToBeSet(strHostVersion);
        }

        public List<string> GetPCIFirewareVersions()
        {
            return mte.PCIFieldsAndUpdateCriteria.Values.SelectMany(l => l).Where(c => c[0] == FirmwareVersionCriterion).Select(c => c[1]).Distinct().ToList();
        }

        public List<string> GetPCIFields()
        {
            return mte.PCIFieldsAndUpdateCriteria.Keys.ToList();
        }
        #endregion

        public Dictionary<string, MTFData> GetMTFData(Dictionary<string, string> fieldsName)
        {
            return GetMTFDataInCurrentMVO(fieldsName);
        }

        /// <summary>
        /// The model number must be one of the catalogue's (the options a flash code gives are checked by
        /// ValidateFlashcode).
        /// </summary>
        public bool ValidateModelNumberAndFlashcode()
        {
            return mvo != null && !string.IsNullOrEmpty(mvo.ModelNumber) && mte.IsModelNumberValid(mvo.ModelNumber);
        }

        /// <summary>
        /// Every option must be available for the model.
        /// </summary>
        public bool ValidateFlashcode(List<string> hOptions)
        {
            var available = mte.GetAvailableOptionForModel();
            return hOptions == null || hOptions.All(available.Contains);
        }

        /// <summary>
        /// The tiering files name no FPS (field programmable) fields, so there is no possible FPS default to set.
        /// </summary>
        public void SetPossibleFPSDefaultValue(IField blField)
        {
        }

        /// <summary>
        /// No tiered-out nodes are packed away.
        /// </summary>
        public void RemoveNodeFromStructureForPacking(IBLDocument doc)
        {
        }
    }
}
