/*
 * Builds business-layer field objects from a data-model field definition and its configured
 * attribute, inside the record set passed as context. Create looks up the attribute and returns
 * null for fields whose original version is newer than the product families support. Otherwise it
 * dispatches on field type to one of the Create*Field helpers, which get the concrete field from
 * the shared element factory. It then copies flags from the attribute, applies CPS-mode, virtual,
 * radio-specific and LastModifiedDate overrides, adds the field to the record set, and runs
 * ASK-protection, Phoenix visibility and dependency attachment. The PAC type and release version
 * captured at construction feed every helper that builds choice maps or prepend lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using BL.Constructor.Attribute;
using BL.Core.Service;
using BL.Core.ConstraintsBuilder;
using BL.Utility;

namespace BL.Constructor.Service
{
    class FieldCreator
    {
        /// <summary>
        /// Selects the attribute service, ASK accessor, MVO handler and choice-map lookups used for
        /// every field this instance builds.
        /// </summary>
        private PACType curPac;
        /// <summary>
        /// Holds the max release version read once in the constructor; the list, range and refer
        /// helpers pass it to ChoiceMapHelper.GetInstance.
        /// </summary>
        private string _supportedMaxReleaseVer = String.Empty;

        public FieldCreator(PACType pacType)
        {
            this.curPac = pacType;
			// The value is stored, so every field built by this instance uses the same version for
			// its choice maps.
			_supportedMaxReleaseVer = MVOHandlerFactory.Instance(pacType).GetMaxSupportedReleaseVersion();
        }

        /// <summary>
        /// The context must be an IRecSet; any other object, not only null, ends in
        /// NoNullAllowedException.
        /// </summary>
        public IField Create(Field field, object context)
        {
            IRecSet recSet = context as IRecSet;
            if (recSet == null)
            {
                throw new NoNullAllowedException();
            }

            ProductFamily pf = recSet.Document.ProductLine;

            // The attribute is keyed by record set name and field name. A null result is accepted
            // only for names IsCommonField reports as common, and any other missing attribute
            // throws.
            CPField fieldAttribute = BLAttrService.Instance(this.curPac).GetFieldAttribute(recSet.Name, field.Name);

            if (fieldAttribute == null && !BL.Constructor.ModelTiering.Extension.IsCommonField(field.Name))
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "FieldAttribute missing,SetName={0},FieldName={1}",  recSet.Name, field.Name));
            }

            //get field's original version, if the value is empty or higher version compared with GMRC supportted 
            //block this, then return null directly.
            Dictionary<ProductFamily, OriginalVersion> fieldOriginalVers = OriginalVersionUtility.GetFieldOriginalVersion(recSet.ResideProductFamily, fieldAttribute);
            // Returns null rather than throwing, so callers must handle a null field when no
            // product family of the record set supports the field's original version.
            if (!CheckFieldIfSupportted(recSet.ResideProductFamily, fieldOriginalVers))
            {
                return null;
            }

            IField blField = null;

            // Only DBField and DBRefField are built; any other Field subclass throws at the final
            // else.
            if (field is DBField)
            {   
                //if field has attribute
                if (fieldAttribute != null)
                {
                    // The type is compared as a string against enum names: Int and Numeric both go
                    // to the range helper, and String and IPAddress both go to the string helper.
                    if (fieldAttribute.FieldType == FieldTypes.Bool.ToString())
                    {
                        blField = CreateBoolField(field, fieldAttribute);
                    }
                    else if (fieldAttribute.FieldType == FieldTypes.Binary.ToString())
                    {
                        blField = CreateBinaryField(field, fieldAttribute);
                    }
                    else if (fieldAttribute.FieldType == FieldTypes.Int.ToString() ||
                             fieldAttribute.FieldType == FieldTypes.Numeric.ToString()) 
                    {
                        blField = CreateRangeField(field, fieldAttribute);
                    }
                    else if (fieldAttribute.FieldType == FieldTypes.String.ToString() ||
                             fieldAttribute.FieldType == FieldTypes.IPAddress.ToString())
                    {
                        blField = CreateStringField(field, fieldAttribute);
                    }
                    else if (fieldAttribute.FieldType == FieldTypes.List.ToString())
                    {
                        blField = CreateListField(field, fieldAttribute);
                    }

                    // A FieldType string matching none of the branches leaves blField null and is
                    // rejected here.
                    if (blField == null)
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                }
                else //if DBField has no attribute, then default create it as StringField.
                {
                    // With no attribute, the string helper sets no type flag, max length or
                    // default.
                    blField = CreateStringField(field, fieldAttribute);
                }
            }
            else if (field is DBRefField)
            {
                blField = CreateReferField(field, recSet, fieldAttribute);
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }

            // This family is replaced at the later assignment whenever an attribute exists, even
            // when the attribute's ProductFamily is 0.
            blField.ResideProductFamily = recSet.ResideProductFamily;
            blField.IsRadioSpecific = recSet.IsRadioSpecific;
            if(fieldAttribute!=null)
            {
             // In CPS mode each nullable CPS* value wins when set; otherwise the plain Editable,
             // Applicable and Visible values apply.
             if (BLLContext.DefaultContext.IsCPSMode() && fieldAttribute.CPSEditable != null)
                blField.Editable = fieldAttribute.CPSEditable.Value;
             else
                blField.Editable = fieldAttribute.Editable;
             if (BLLContext.DefaultContext.IsCPSMode() && fieldAttribute.CPSApplicable != null)
                blField.Applicable = fieldAttribute.CPSApplicable.Value;
            else
                blField.Applicable = fieldAttribute.Applicable;
             if (BLLContext.DefaultContext.IsCPSMode() && fieldAttribute.CPSVisible != null)
                blField.Visible = fieldAttribute.CPSVisible.Value;
             else
                blField.Visible = fieldAttribute.Visible;
            blField.UIName = fieldAttribute.UIName;
            blField.ForceValueInRange = fieldAttribute.ForceValueInRange;

            //blfield's being of project line
            if (fieldAttribute.ProductFamily != 0 && (fieldAttribute.ProductFamily & (int)pf) == 0)
            {
                blField.TieredOut = true;
            }

            blField.ResideProductFamily = (ProductFamily)fieldAttribute.ProductFamily;
            blField.IsKeyField = fieldAttribute.IsKeyField;
			blField.IsLimitedKeyField = fieldAttribute.IsLimitedKeyField;
			blField.IsNonCPSField = fieldAttribute.IsNonCPSField;

			// The OR keeps a radio-specific flag already taken from the record set.
			blField.IsRadioSpecific = blField.IsRadioSpecific || fieldAttribute.IsRadioSpecified;
            blField.CopyProtected = fieldAttribute.CopyProtected;

            // Records this field's name on the record set; a later per-index key field in the same
            // set overwrites it.
            if (fieldAttribute.IsPerIndexKeyField)//note, this must be same with original logic.
            {
                recSet.FixedTypeTableFieldName = blField.Name;
            }
            // The value starts at 0 and becomes the OR of every original version's family:
            // versions for families 1 and 4 give 5.
            blField.PackUsedProductFamily = 0;
            if (fieldAttribute.OriginalVersions != null)
            {
                fieldAttribute.OriginalVersions.ForEach(x => { blField.PackUsedProductFamily |= x.ProductFamily; });
            }
            // Becomes true if any original version whose family overlaps the current PAC's
            // families sets the flag; versions for other families are ignored.
            blField.IsDefaultSensitiveIfTieredOut = false;           
            ProductFamily curPacFamily = curPac.GetProductFamiliesEnum();
            if (fieldAttribute.OriginalVersions != null)
            {
            foreach (OriginalVersion item in fieldAttribute.OriginalVersions)
            {
                if((item.ProductFamily & curPacFamily) != 0)
                {
                    blField.IsDefaultSensitiveIfTieredOut |= item.IsDefaultSensitiveIfTieredOut;
                }
            }
            }
            }
            // These overrides run after the attribute values, so they take precedence:
            // LastModifiedDate, virtual and radio-specific fields are always read-only.
            if (field.Name == "LastModifiedDate")
            {
                blField.Editable = false;
            }
            // Process Virtual Field
            bool isVirtual = field.IsVirtual;
            // A CPS-mode virtual setting on the field, when present, replaces the plain IsVirtual
            // value.
            if (BLLContext.DefaultContext.IsCPSMode() && field.CPSIsVirtual != null)
            {
                isVirtual = field.CPSIsVirtual.Value;
            }
            // A field inside a virtual record set is treated as virtual even if the field itself
            // is not.
            if (isVirtual || recSet.IsVirtual)
            {
                blField.Editable = false;
                blField.IsVirtual = true;
            }

            if (blField.IsRadioSpecific)
            {
                blField.Editable = false;
            }
            // The field joins the record set before the steps below, which read the field's
            // Document and TopRecSet.
            recSet.AddChild(blField);

            ProcessASKProtectedField(this.curPac, recSet.Name, blField);

            ProcessPhonexField(blField);

            // The max version depends on the field's final reside family and the document's CP
            // version, so a new AttachDepUtility is built for each field.
            string curMaxSupportedVer = MVOHandlerFactory.Instance(this.curPac).GetMaxProductSupportedReleaseVersion(blField.ResideProductFamily, blField.Document.CPVersion);
            AttachDepUtility depUtility = new AttachDepUtility(this.curPac, curMaxSupportedVer);
            depUtility.AttachField(blField);

            return blField;

        }

        /// <summary>
        /// A null map means no version restriction. Otherwise the family mask is split into single
        /// families, and the result is true at the first family present in the map whose trimmed
        /// original version is at most that family's trimmed cached maximum. An empty map, or no
        /// matching family, gives false.
        /// </summary>
        private bool CheckFieldIfSupportted(ProductFamily productFamily, Dictionary<ProductFamily, OriginalVersion> fieldOriginalVer)
        {
            if (fieldOriginalVer == null)
            {
                return true;
            }
            else
            {
                var productFamilyList = productFamily.ConvertProductFamilyMassToList();
                foreach (ProductFamily item in productFamilyList)
                {
                    if (fieldOriginalVer.ContainsKey(item))
                    {
                        BLVersion maxSupporttedVer = SupporttedVersionCache.GetMaxSupporttedVer(item);
                        if (new BLVersion(fieldOriginalVer[item].Version).Trim() <= maxSupporttedVer.Trim())
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }


        /// <summary>
        /// Uses a different check in SET document mode than in the other modes. A positive result
        /// hides the field and marks it not applicable, overriding the attribute values set
        /// earlier.
        /// </summary>
        private void ProcessPhonexField(IField blField)
        {
            bool isPhoenixFamilyOnlyElement = false;
            if (blField.Document.DocMode == DocMode.SET)
            {
                isPhoenixFamilyOnlyElement = BL.Utility.PhoenixTempRemove.IsElementUsedforPhoenixOnlyUponSetMode(blField.Document.ProductLine, blField.ResideProductFamily);
            }
            else
            {
                isPhoenixFamilyOnlyElement = BL.Utility.PhoenixTempRemove.IsElementUsedPhoenixOnlyUponConfigurationMode(blField.Document.ProductLine, blField.ResideProductFamily);
            }
            if (isPhoenixFamilyOnlyElement)
            {
                blField.Visible = false;
                blField.Applicable = false;
            }

        }

        // Check if the field is protected in ASK Radio.
        private static void ProcessASKProtectedField(PACType pacType, string setName, IField blField)
        {
            // The result is false when the field is radio-specific or the PAC has no accessor. It
            // is true only when the accessor holds a map for the top record set's name and the
            // field name.
            bool isRF = false;
            if (blField.IsRadioSpecific || ASTROASKProtectedFieldsAccessor.Instance(pacType) == null)
            {
                isRF = false;
            }
            else if (ASTROASKProtectedFieldsAccessor.Instance(pacType).GetFieldMap((blField as INodeInternal).TopRecSet.Name, blField.Name) != null)
            {
                isRF = true;
            }
            blField.IsAskProtected = isRF;
        }

        /// <summary>
        /// If the factory result is not an IListField, or there is no attribute, the field is
        /// returned without choices or default.
        /// </summary>
        private IField CreateListField(Field field, CPField fieldAttribute)
        {
            IField listField = ElementFactorySingleton.Factory.CreateField("ListField", field.Name);
            if (fieldAttribute != null && listField is IListField)
            {
                ((listField as IListField).ValueChoiceMap) = ChoiceMapHelper<int>.GetInstance(_supportedMaxReleaseVer).GetValueChoiceMap(this.curPac,fieldAttribute.ChoicesMap);
               
                (listField as IListField).Default = fieldAttribute.DefaultValue;
            }
            return listField;
        }

        /// <summary>
        /// At most one flag is set, with localization taking precedence over IP address and general
        /// string as the fallback.
        /// </summary>
        private IField CreateStringField(Field field, CPField fieldAttribute)
        {
            IStrField strField = ElementFactorySingleton.Factory.CreateField("StringField", field.Name) as IStrField;
            if (strField == null)
            {
                throw new NoNullAllowedException();
            }
            if (fieldAttribute != null)
            {

                if (fieldAttribute.IsLocalizationField)
                {
                    strField.IsLocalizationField = true; 
                }
                else if(fieldAttribute.FieldType == FieldTypes.IPAddress.ToString())
                {
                    strField.IsIPAddrField = true;
                }
                else
                {
                    strField.IsGeneralStringField = true;
                }

                strField.MaxLength = fieldAttribute.MaxLength;
                strField.Default = fieldAttribute.DefaultValue;
            }
            return strField;
        }

        /// <summary>
        /// Int builds an integer field and Numeric a decimal field, each with range sections and
        /// step from the attribute. Any other type is logged and yields null.
        /// </summary>
        private IField CreateRangeField(Field field, CPField fieldAttribute)
        {
            if (fieldAttribute == null)
            {
                throw new Exception("The attribute of Range field is not found.");
            }

            if (fieldAttribute.FieldType == FieldTypes.Int.ToString())
            {
                IIntegerField intFieldCreated = ElementFactorySingleton.Factory.CreateField("IntegerField", field.Name) as IIntegerField;
                if (intFieldCreated == null)
                {
                    throw new NoNullAllowedException();
                }
                // A non-empty ChoicesMap marks the range as custom and also supplies
                // CustomValueChoiceMapData below.
                intFieldCreated.IsCustomRange = !string.IsNullOrEmpty(fieldAttribute.ChoicesMap);
                int[][] data = fieldAttribute.GetRangeSection<int>();
                intFieldCreated.SetFieldRange(data, (int)fieldAttribute.Step);

                // An empty default leaves the factory's default untouched.
                if (!string.IsNullOrEmpty(fieldAttribute.DefaultValue))
                    intFieldCreated.Default = fieldAttribute.DefaultValue.TryParseEx<int>();

                intFieldCreated.CustomValueChoiceMapData = ChoiceMapHelper<int>.GetInstance(_supportedMaxReleaseVer).GetValueChoiceMap(this.curPac, fieldAttribute.ChoicesMap);
                


                return intFieldCreated;
            }
            else if (fieldAttribute.FieldType == FieldTypes.Numeric.ToString())
            {
                IDecimalField decFieldCreated = ElementFactorySingleton.Factory.CreateField("DecimalField", field.Name) as IDecimalField;
                if (decFieldCreated == null)
                {
                    throw new NoNullAllowedException();
                }
                // Same steps as the integer branch, using decimal range sections, step and
                // parsing.
                decFieldCreated.IsCustomRange = !string.IsNullOrEmpty(fieldAttribute.ChoicesMap);
                decimal[][] data = fieldAttribute.GetRangeSection<decimal>();
                decFieldCreated.SetFieldRange(data, (decimal)fieldAttribute.Step);

                if (!string.IsNullOrEmpty(fieldAttribute.DefaultValue))
                {
                    decFieldCreated.Default = fieldAttribute.DefaultValue.TryParseEx<decimal>();
                }

                decFieldCreated.CustomValueChoiceMapData = ChoiceMapHelper<decimal>.GetInstance(_supportedMaxReleaseVer).GetValueChoiceMap(this.curPac, fieldAttribute.ChoicesMap);





                return decFieldCreated;
            }

            // This is reached only when the attribute type is neither Int nor Numeric.
            LogManager.GetLogger("Constructor_Logger").Error(string.Format(CultureInfo.InvariantCulture, "FieldAttribute error, fieldName={0}", field.Name));
            return null;
        }

        /// <summary>
        /// Sets the default only from a non-empty attribute default parsed as bool.
        /// </summary>
        private IField CreateBoolField(Field field, CPField fieldAttribute)
        {
            IBoolField boolFieldCreate = ElementFactorySingleton.Factory.CreateField("BoolField", field.Name) as IBoolField;
            if (boolFieldCreate == null)
            {
                throw new NoNullAllowedException();
            }
            
            if (fieldAttribute != null && !string.IsNullOrEmpty(fieldAttribute.DefaultValue))
            {
                boolFieldCreate.Default = fieldAttribute.DefaultValue.TryParseEx<bool>();
            }
            return boolFieldCreate;
        }

        /// <summary>
        /// No attribute values are applied to binary fields; only a missing factory result is
        /// rejected.
        /// </summary>
        private IField CreateBinaryField(Field field, CPField fieldAttribute)
        {
            IField blBinaryField = ElementFactorySingleton.Factory.CreateField("BinaryField", field.Name);
            if (blBinaryField == null)
            {
                throw new NoNullAllowedException();
            }
            return blBinaryField; 
        }

        /// <summary>
        /// The allowed target sets come from the DBRefField, and the defaults, master path and
        /// prepend items come from the attribute when one exists.
        /// </summary>
        private IField CreateReferField(Field field, ISet parentSet, CPField fieldAttribute)
        {
            IRefField refferField = ElementFactorySingleton.Factory.CreateField("ReferField", field.Name) as IRefField;
            if (refferField == null)
            {
                throw new NoNullAllowedException();
            }

			if (field is DBRefField)
			{
				// ReferSetName is a semicolon-separated list: "A;B" gives ["A", "B"], which is
				// then filtered by version support.
				string[] originalRefSetName = ((DBRefField)field).ReferSetName.Split(';');

				//Exclude the element no supported in current version
				List<string> supporttedVerSetList = ExculdeNotSupporttedVersionSet(parentSet, originalRefSetName);
                refferField.AvaiRefSetTypeLstOriginal = supporttedVerSetList;
			}

            if (fieldAttribute != null)
            {
                if (!string.IsNullOrEmpty(fieldAttribute.MasterField))
                {
                    // A semicolon-separated MasterField becomes the path array, and an empty value
                    // leaves MasterFieldPath unset.
                    refferField.MasterFieldPath = fieldAttribute.MasterField.Split(';');
                }
                refferField.GlobalRefer = fieldAttribute.ForceRefPool;
                // With prepend strings, the default is their item count as text (two prepend items
                // give "2"). Without them it is "0".
                if (fieldAttribute.ForceReferToFirst)
                {
                    refferField.Default = string.IsNullOrEmpty(fieldAttribute.PrependStrings) ? "0" : (ChoiceMapHelper<int>.GetInstance(_supportedMaxReleaseVer).GetPrependItems(this.curPac, fieldAttribute.PrependStrings)).Count.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    // An empty attribute default falls back to "0".
                    refferField.Default = string.IsNullOrEmpty(fieldAttribute.DefaultValue) ? "0" : fieldAttribute.DefaultValue;
                }
                refferField.PrependKeyValueList = ChoiceMapHelper<int>.GetInstance(_supportedMaxReleaseVer).GetPrependItems(this.curPac, fieldAttribute.PrependStrings);
                // The value is normalised to upper case, and an empty value or any casing of
                // "default" becomes "DEFAULT": "first" becomes "FIRST".
                refferField.ResetReferenceTo = String.IsNullOrEmpty(fieldAttribute.ResetReferenceTo) || 
                    fieldAttribute.ResetReferenceTo.ToUpperInvariant() == "DEFAULT" ? 
                    "DEFAULT" : fieldAttribute.ResetReferenceTo.ToUpperInvariant();
            }
           
            return refferField;
        }

        /// <summary>
        /// Keeps each set name for which any family's untrimmed original version is at most that
        /// family's max. The break adds a name at most once per input entry, and names with no
        /// version entries are dropped.
        /// </summary>
        private List<string> ExculdeNotSupporttedVersionSet(ISet parentSet, string[] originalRefSetName)
        {
            List<string> supportedVerRefSetName = new List<string>();

            foreach (var item in originalRefSetName)
            {
               Dictionary<ProductFamily, string> productFamilyVerDir = OriginalVersionUtility.GetRecsetOriginalVerion(this.curPac, parentSet.ResideProductFamily, item);
               foreach (KeyValuePair<ProductFamily, string> familyVer in productFamilyVerDir)
               {
                   var maxSupporttedVer = SupporttedVersionCache.GetMaxSupporttedVer(familyVer.Key);
                   if ((new BLVersion(familyVer.Value) <= maxSupporttedVer))
                   {
                       supportedVerRefSetName.Add(item);
                       break;
                   }
               }
            }

            return supportedVerRefSetName;
        }
    }
}
