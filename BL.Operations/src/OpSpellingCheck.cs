namespace BL.Operations
{
    using System.Collections.Generic;
    using BL.Core.Interface;
    using BL.Utility;
    using BL.RFHooks;
    using Pritatro.CommonCPS.Server.CommonDBConstants;
    using Pritatro.CommonCPS.Server.EntityModel;
    /// <summary>
    /// Operation for Spelling Check
    /// </summary>
    internal class OpSpellingCheck : AbsBLOperations
    {
        /// <summary>
        /// configuration
        /// </summary>
        private IBLDocument AttachedConfiguration;
        /// <summary>
        /// key Value Pair for curren radio
        /// </summary>
        KeyValuePair<Radio, Codeplug> emRadio;
        /// <summary>
        /// product family for current radio
        /// </summary>
        ProductFamily _productFamily;
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="document">blconfiguraiton</param>
        /// <param name="emRadio">one radio detail</param>
        /// <param name="_productFamily">product family</param>
        public OpSpellingCheck(IBLDocument document, KeyValuePair<Radio, Codeplug> emRadio, ProductFamily _productFamily)
        {
            this.AttachedConfiguration = document;
            this.emRadio = emRadio;
            this._productFamily = _productFamily;
        }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="config">configuration current</param>
        /// <param name="emRadio">one radio details</param>
        public OpSpellingCheck(Configuration config, KeyValuePair<Radio, Codeplug> emRadio)
        {
            this.AttachedConfiguration = ((IConstructorOperations)OperationFactory.Instance).OpenConfiguration(config, null);
            this.emRadio = emRadio;            
        }
        /// <summary>
        /// override method for execute
        /// </summary>
        public override void Execute()
        {
            /// apply radio to configuration
            RadioData_Operations.SingleInstance.LoadRadioIntoDocument(this.AttachedConfiguration, this.emRadio, null);
            this.AttachedConfiguration.ValidateAllNodes();
            this.OnOperationCompleted(this.AttachedConfiguration);
        }
    }
}
