/*
 * Visitor that resets each visited field to its default according to an ignore list and reset
 * flags. Key-field values it assigns are remembered per field name, or per name and parent record
 * for limited key fields. Later fields of the same visitor receive the list of values already used
 * when they pick a default. Integer and string fields take defaults from the field's own retrieval
 * methods, reference fields fall back to the no-valid-selection key, and other types copy Default
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.Common.Utility;
using Pritatro.CPS.ReferenceResource;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Core.Interface;

namespace BL.Core
{
	public class SetNewRecordDefaultValue : Visitor
	{
		public SetNewRecordDefaultValue()
		{
			this._ignoreFieldList = null;
		}
		public SetNewRecordDefaultValue(IList<string> ignoreFieldList)
		{
			this._ignoreFieldList = ignoreFieldList;
		}
		public SetNewRecordDefaultValue(IList<string> ignoreFieldList, AppendResetOperation resetActions)
		{
			this._ignoreFieldList = ignoreFieldList;
			this._resetActions = resetActions;
		}
		/// <summary>
		/// Named fields in the ignore list are skipped. Virtual or radio-specific fields need
		/// ResetVirtualAndRadioField. Real fields need ResetRealField, or ResetOutOfRangeField with
		/// a value out of range. Failing those, they need ResetFixTableTypeField on the fixed-type
		/// table's designated field. Because of the else-if, ResetFixTableTypeField is ignored
		/// whenever ResetOutOfRangeField is set.
		/// </summary>
		public override void VisitField(IField field)
		{
			if (this._ignoreFieldList != null
				&& this._ignoreFieldList.Contains(field.Name))
			{
				return;
			}

			if (field.IsVirtualOrRadioSpecific)
			{
				if ((this._resetActions & AppendResetOperation.ResetVirtualAndRadioField) == AppendResetOperation.None)
				{
					return;
				}
			}
			else
			{
				if ((this._resetActions & AppendResetOperation.ResetRealField) == AppendResetOperation.None)
				{
					bool bNeedContinue = false;
					if ((this._resetActions & AppendResetOperation.ResetOutOfRangeField) == AppendResetOperation.ResetOutOfRangeField)
					{
						if ((field as IFieldHelper).CheckIfFieldValueInRange() == false)
						{
							bNeedContinue = true;
						}
					}
					else if ((this._resetActions & AppendResetOperation.ResetFixTableTypeField) == AppendResetOperation.ResetFixTableTypeField)
					{
						if (field.RecSet.IsPerFixedTypeTable
							&& field.Name == field.RecSet.FixedTypeTableFieldName)
						{
							bNeedContinue = true;
						}
					}

					if (!bNeedContinue)
					{
						return;
					}
				}
			}

			// Dispatch tests the interface but casts to the concrete BL class, so a field
			// implementing the interface through another class gets a null cast.
			if (field is IBoolField)
			{
				(field as BLBoolField).InternalValue = (field as BLBoolField).Default;
			}
			else if (field is IListField)
			{
				(field as BLListField).InternalValue = (field as BLListField).Default;
			}
			else if (field is IIntegerField)
			{
				this.SetIntegerFieldDefaultValue(field as BLIntegerField);
			}
			else if (field is IDecimalField)
			{
				(field as BLDecimalField).InternalValue = (field as BLDecimalField).Default;
			}
			else if (field is IStrField)
			{
				this.SetStringFieldDefaultValue(field as BLStringField);
			}
			else if (field is IRefField)
			{
				this.SetReferFieldDefaultValue(field as BLRefField);
			}
			else if (field is IBinaryField)
			{
				(field as BLBinaryField).InternalValue = (field as BLBinaryField).Default;
			}

			// After the reset, MVO-dynamic fields in Edit mode outside test mode are switched to
			// use their MVO default.
			if ((field.DocumentInternal as IBLDocumentHelper).OperationMode == OperationMode.Edit &&
				(field.DocumentInternal as IBLDocument).IsTestMode == false &&
				field.IsMVODynamic)
			{
				field.UseMVODefault = true;
			}
		}

		/// <summary>
		/// A null, empty or no-valid-selection default all end as the no-valid-selection key.
		/// </summary>
		private void SetReferFieldDefaultValue(BLRefField refField)
		{
			string defaultValue = refField.Default;

			if (!string.IsNullOrEmpty(defaultValue) && defaultValue != BLElementsConst.NoValidSelection.Key)
			{
				refField.Value = defaultValue;
				return;
			}

			refField.Value = BLElementsConst.NoValidSelection.Key;
		}
		/// <summary>
		/// Limited key fields are keyed by name plus parent record UUID, so used values are tracked
		/// per parent. Other fields are tracked by name across the whole visit.
		/// </summary>
		private void AddUsedValueIntoDictionary(IField field, object uValue )
		{
			IList<object> usedValueList = null;

			KeyFieldDesc desc = new KeyFieldDesc(field.Name);
			if (field.IsLimitedKeyField)
			{
				desc = new KeyFieldDesc(field.Name,
				field.IsLimitedKeyField,
				(field.RecSet.Parent as IRecord).UUID
				);
			}

			if (_dicUsedValues.Keys.Contains(desc))
			{
				usedValueList = _dicUsedValues[desc];
			}
			else
			{
				usedValueList = new List<object>();
				_dicUsedValues.Add(desc, usedValueList);
			}
			
			usedValueList.Add(uValue);

		}
		/// <summary>
		/// Only key fields and value-key-default fields look up used values; others pass null to
		/// the field's retrieval.
		/// </summary>
		private string RetreiveStringFieldDefaultValue(BLStringField strField)
		{
			IList<object> usedValueList = null;

			if (strField.IsKeyField || strField.IsValueKeyFieldDefault)
			{

				KeyFieldDesc desc = new KeyFieldDesc(strField.Name);
				if (strField.IsLimitedKeyField)
				{
					desc = new KeyFieldDesc(strField.Name,
					strField.IsLimitedKeyField,
						(strField.RecSet.Parent as IRecord).UUID
						);
				}

				if (this._dicUsedValues.Keys.Contains(desc))
				{
					usedValueList = this._dicUsedValues[desc];
				}
			}

			return strField.RetreiveKeyStringFieldDefaultValue(usedValueList);
		}
		/// <summary>
		/// Unlike strings, integers always look up used values, key field or not.
		/// </summary>
		private int RetrieveIntFieldDefaultValue(IIntegerField intField)
		{
			IList<object> usedValueList = null;
			KeyFieldDesc desc = new KeyFieldDesc(intField.Name);
			if (intField.IsLimitedKeyField)
			{
				desc = new KeyFieldDesc(intField.Name,
				intField.IsLimitedKeyField,
					(intField.RecSet.Parent as IRecord).UUID
					);
			}
			if (this._dicUsedValues.Keys.Contains(desc))
			{
				usedValueList = this._dicUsedValues[desc];
			}

			return (intField as BLIntegerField).RetrieveIntFieldDefaultValue(usedValueList);
		}
		/// <summary>
		/// Only key fields record their new value as used; value-key-default fields get a key-style
		/// default without reserving it.
		/// </summary>
		private void SetStringFieldDefaultValue(BLStringField strField)
		{
			if (strField.IsKeyField)
			{
				string desiredNewKeyValue = this.RetreiveStringFieldDefaultValue(strField);
				strField.InternalValue = desiredNewKeyValue.ToString();
				this.AddUsedValueIntoDictionary(strField, strField.InternalValue);
				return;
			}
			else if (strField.IsValueKeyFieldDefault)
			{
				string desiredNewKeyValue = this.RetreiveStringFieldDefaultValue(strField);
				strField.InternalValue = desiredNewKeyValue;
				return;
			}

			strField.InternalValue = this.RetreiveStringFieldDefaultValue(strField);
		}

		private void SetIntegerFieldDefaultValue(BLIntegerField intField)
		{
			if (intField.IsKeyField)
			{
				intField.InternalValue = this.RetrieveIntFieldDefaultValue(intField);
				this.AddUsedValueIntoDictionary(intField, intField.InternalValue );
				return;
			}

			intField.InternalValue = this.RetrieveIntFieldDefaultValue(intField);
		}

		private IList<string> _ignoreFieldList;
		/// <summary>
		/// Lives as long as the visitor, so one traversal accumulates used key values across all
		/// records it visits.
		/// </summary>
		private IDictionary<KeyFieldDesc, IList<object>> _dicUsedValues = new Dictionary<KeyFieldDesc, IList<object>>();
		/// <summary>
		/// Constructors that take no reset flags keep ResetAllFields.
		/// </summary>
		private AppendResetOperation _resetActions = AppendResetOperation.ResetAllFields;
	}
}
