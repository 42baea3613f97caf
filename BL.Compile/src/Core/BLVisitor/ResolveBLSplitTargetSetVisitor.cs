/*
 * For each field named in RelocateFields, it takes the locator and host parameter at the same
 * index, finds the base-set records and, for each one, creates a CP record and copies the field
 * into the relocated CP field. The three lists are parallel and are stored by reference, not
 * copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Compile.Core.Interface;
using BL.Compile.Interface;
using BL.Core.Interface;
using BL.Compile.Core.Utility;

namespace BL.Compile.Core.BLVisitor
{
    /// <summary>
    /// visitor used to resolve BLField's mapping BLRecordSet to which one or more CPRecords are
    /// created by resolver
    /// </summary>
    class ResolveBLSplitTargetSetVisitor : Visitor
    {
        List<IField> RelocateFields;
        List<IBaseSetLocator> FieldLocators;
        List<FieldHostParam> FieldHostParams;

        internal ResolveBLSplitTargetSetVisitor(List<IField> relocateFields, List<IBaseSetLocator> fieldLocators, List<FieldHostParam> fieldHostParams)
        {
            this.RelocateFields = relocateFields;
            this.FieldLocators = fieldLocators;
            this.FieldHostParams = fieldHostParams;
        }

        public override void VisitField(IField field)
        {
            // Fields not listed are ignored. Contains uses the list's default equality for IField.
            if (!RelocateFields.Contains(field))
                return;

            // IndexOf returns the first match, so a field listed twice only ever uses its first
            // slot. FieldLocators and FieldHostParams must be at least as long as RelocateFields.
            IBaseSetLocator locator = FieldLocators[RelocateFields.IndexOf(field)];
            if (locator != null)
            {
                FieldHostParam fhp = FieldHostParams[RelocateFields.IndexOf(field)];

                List<IRecord> baseRecords = locator.LocateBaseSetRecords(field);
                // A null or empty result copies nothing. Each base record gets its own CP record
                // and its own copy of the value.
                if (baseRecords != null && baseRecords.Count() > 0)
                {
                    foreach (IRecord br in baseRecords)
                    {
                        ICPField cpField = Utilities.CreateCPRecordAndGetRelocatedCPField(fhp, br, field);
                        Utilities.CopyBLField2CPField(field, cpField);
                    }
                }
            }
            else
            {
                // A null locator in the field's slot aborts the whole visit.
                throw new Exception("cannot find BaseSet locater");
            }
        }
    }
}
