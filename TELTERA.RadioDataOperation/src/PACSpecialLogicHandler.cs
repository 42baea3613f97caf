using System.Collections.Generic;

using BL.RadioDataHandler.Interface;

using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;

using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace TELTERA.RadioDataOperation
{
    /// <summary>
    /// The handler(collection of methods and action triggerred in the many phrases) by the scenario which  needs special logic for PAC.
    /// 
    /// Foe more information, please refer to IPACSpecialLogic
    /// </summary>
    public class PACSpecialLogicHandler : BasePACSpecialLogic
    {        
        /// <summary>
        /// Get the version mvo(the codeplug like MVO using in FP) from EM Radio MVO
        /// 
        /// For more imformation, please refer to base class definition
        /// </summary>
        /// <param name="emRadio"></param>
        /// <returns></returns>
        public override MVOEntry RetrievePureMVOFromRadio(KeyValuePair<Radio, Codeplug> emRadio)
        {
            MVOEntry mvoEntry = new MVOEntry();
            mvoEntry.Productfamily = ProductFamily.TELTERA;
            mvoEntry.Version = new BLVersion(emRadio.Value.CodeplugVersion);
            mvoEntry.ModelNumber = emRadio.Key.ModelNumber;
            
            return mvoEntry;
        }

        /// <summary>
        /// Get the version mvo of the radio for flashport; a TELTERA radio's MVO names only its product family
        /// </summary>
        public override MVOEntry RetrievePureMVOForFlashport(KeyValuePair<Radio, Codeplug> emRadio, OptionsCollection optionsCollection, string codeplugVersion)
        {
            return RetrievePureMVOFromRadio(emRadio);
        }

        /// <summary>
        /// An empty EM configuration of the product family
        /// </summary>
        public override Configuration EmptyEMConfiguration(ProductFamily productFamily)
        {
            return new Configuration() { ProductFamily = productFamily };
        }

        /// <summary>
        /// An empty EM radio (of the TELTERA family) and codeplug of TELTERA
        /// </summary>
        public override KeyValuePair<Radio, Codeplug> EmptyEMRadio()
        {
            return new KeyValuePair<Radio, Codeplug>(new TELTERARadio() { ProductFamily = (long)ProductFamily.TELTERA }, new TELTERACodeplug());
        }

        /// <summary>
        /// A TELTERA radio has no CFS options to set
        /// </summary>
        public override void SetCFSProperty(KeyValuePair<Radio, Codeplug> emRadio, OptionsCollection options)
        {
        }

        /// <summary>
        /// Get the PCI fields from EM radio codeplug as the MVO Entry does
        /// </summary>
        /// <param name="emRadio"></param>
        /// <returns></returns>
        public override MultipleFieldsXML GetPCIFields(KeyValuePair<Radio, Codeplug> emRadio)
        {
            return null;
        }

        /// <summary>
        /// When creating a new record, set the radio version and timing field as expection
        /// </summary>
        /// <param name="Doc_C_R_MVO">the radio to do radio configuration</param>
        public override void UpdateVersionAndTimingFieldsOfRadio_WhileNewDefault(IBLDocument Doc_C_R_MVO)
        {
            var curRadio = Doc_C_R_MVO.CurRadio;
        }
    }
}
