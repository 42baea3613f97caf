/*
 * Converts the raw CPValue of each BL reference field into a ReferenceValue recording what the
 * field refers to and how it was resolved. Markers for a missing field or a sync-referred field
 * become flagged values. An IshItemName or IndexReferenceField is looked up in the
 * ReferenceTracker, first among the field's allowed record-set types and then among any type. The
 * field's prepend key/value list is the last fallback. A plain long or UInt64 becomes a CP
 * reference index. Any other value, apart from a ReferenceValue already resolved normally, is
 * logged and thrown as unresolved. Non-reference fields only have the sync-referred marker reset
 * to 0.
 */
using BL.Compile.Core.Definitions;
using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Core.Interface;
using System;
using System.Linq;
using System.Globalization;

namespace BL.Compile.Core.CPVisitor
{
    internal class ResolveBLReferenceVisitor: Visitor
    {
        ReferenceTracker _referenceTrack;
        
        internal ResolveBLReferenceVisitor(ReferenceTracker referenceTrack)
        {
            this._referenceTrack = referenceTrack;
            this._referenceTrack.Output();
        }

        public override void VisitField(IField field)
        {
            if (field is IRefField)
            {
                IRefField refFld = (IRefField)(field as IRefField);
                // A null CPValue leaves the field untouched.
                if (refFld.CPValue == null)
                {
                    return;
                }

                if (refFld.CPValue == BL.Compile.Interface.CPValue.CPValue.NotExist)
                {
                    refFld.CPValue = new BL.Compile.Interface.ReferenceValue { FieldNotExistInCP = true };
                    return;
                }

                // A field that is the target of a sync reference is marked BeSyncRefed instead of
                // being resolved.
                if(refFld.CPValue == CPRefConst.CPSyncRefField)
                {
                    // Referred by sync refer
                    refFld.CPValue = new BL.Compile.Interface.ReferenceValue { ReferenceType = ReferenceType.BeSyncRefed };
                    return;
                }
                
                if (refFld.CPValue is IshItemName)
                {
                    // Starts as ResolvedNormal; the branches below may lower it to Unresolved or
                    // BombedOut.
                    var refValue = new BL.Compile.Interface.ReferenceValue
                        { 
                            ReferenceType = ReferenceType.BLReference,
                            ResolveStatus = ResolvedStatus.ResolvedNormal,
                        };

                    var itemName = (IshItemName)refFld.CPValue;
                    refValue.IshItemName = itemName;
                    bool needResolvePre = false;
                    if (itemName != IshItemName.Null)
                    {
                        // The first search is limited to the field's original allowed record-set
                        // types. A hit there is a valid BL link and is wired up with
                        // SetupBLReference.
                        IRecord target = this._referenceTrack.FindReferenceMap(itemName,
                            refFld.AvaiRefSetTypeLstOriginal.ToArray());
                        if (target != null)
                        {
                            refValue.ReferRecord = target;
                            CompileUtility.SetupBLReference(refFld, target);
                            Loger.Debug("Resolved BL/CP Reference field-" + refFld.FullName + " => " + target.FullName);
                        }
                        else
                        {
                            // The second search ignores the allowed types. A target found only
                            // here has a type the field may not refer to, so it is kept, marked
                            // Unresolved and logged as an error.
                            target = this._referenceTrack.FindReferenceMap(itemName);
                            if (target != null)
                            {
                                Loger.Error("RefField " + refFld.FullName + " refer to nowhere " + itemName.Type);
                                refValue.ReferRecord = target;
                                refValue.ResolveStatus = ResolvedStatus.Unresolved;
                            }
                            else
                            {
                                // No record holds this item name, so only a prepend value can
                                // still match it.
                                needResolvePre = true;
                            }
                        }

                    }
                    else
                    {
                        // A null item name is never looked up in the tracker and goes straight to
                        // the prepend lookup.
                        needResolvePre = true;
                    }
                    if (needResolvePre)
                    {
                        // The prepend list is searched by the item type as CP value; no match
                        // leaves the reference BombedOut.
                        var nCp = itemName.Type;

                        if (!TryResolvePrependValue(refFld, refValue, nCp))
                        {
                            refValue.ResolveStatus = ResolvedStatus.BombedOut;
                        }
                    }
     

                    refFld.CPValue = refValue;
                    return;
                }
                if (refFld.CPValue is long || refFld.CPValue is UInt64)
                {
                    var refValue = new BL.Compile.Interface.ReferenceValue
                    { 
                        ReferenceType = ReferenceType.CPReference,
                    };
                    // Plain numbers are CP references. They are converted to int with invariant
                    // culture, and Convert.ToInt32 throws OverflowException for values outside the
                    // int range.
                    refValue.ReferenceIndex = Convert.ToInt32(refFld.CPValue, CultureInfo.InvariantCulture);

                    // Try to resolve prepend value
                    TryResolvePrependValue(refFld, refValue, refValue.ReferenceIndex );

                    refFld.CPValue = refValue;
                    return;
                }

                // resolve index reference
                if (refFld.CPValue is Ish.Fields.IndexReferenceField)
                {
                    var refValue = new BL.Compile.Interface.ReferenceValue
                        {
                            ReferenceType = ReferenceType.BLIndexReference,
                            ResolveStatus = ResolvedStatus.ResolvedNormal,
                        };

                    var indRefFld = refFld.CPValue as Ish.Fields.IndexReferenceField;

                    var itemName = indRefFld.Name;

                    refValue.IshItemName = itemName;
                    // The IndexReferenceField's value is the position of the wanted record inside
                    // the target's record set, cast to int.
                    refValue.ReferenceIndex = (int)indRefFld.Value;

                    bool needResolvePre = false;
                    if (itemName != IshItemName.Null)
                    {
                        IRecord target = this._referenceTrack.FindReferenceMap(itemName,
                            refFld.AvaiRefSetTypeLstOriginal.ToArray());
                        if (target != null)
                        {
                            // The found record's parent record set is indexed by that position.
                            // For index 2 the set must hold at least 3 records, otherwise this
                            // throws.
                            var rset = target.Parent as IRecSet;
                            if (rset.Count() < indRefFld.Value + 1)
                            {
                                throw new Exception("Referred target recset is too small for index reference field: " +
                                                    refFld.FullName);
                            }
                            refValue.ReferRecord = rset[(int)indRefFld.Value];  // getting the exact member not recset itself
                            CompileUtility.SetupBLReference(refFld, refValue.ReferRecord);
                            Loger.Debug("Resolved BL/CP Index Reference field-" + refFld.FullName + " => " + refValue.ReferRecord.FullName);
                        }
                        else
                        {
                            target = this._referenceTrack.FindReferenceMap(itemName);
                            if (target != null)
                            {
                                // Same fallback as for item names, but logged at debug level; the
                                // indexed member is still stored with status Unresolved.
                                Loger.Debug("Index RefField " + refFld.FullName + " refer to nowhere<Unresolved> " +
                                            itemName.Type);

                                var rset = target.Parent as IRecSet;
                                if (rset.Count() < indRefFld.Value + 1)
                                {
                                    throw new Exception(
                                        "Referred target recset is too small for index reference field: " +
                                        refFld.FullName);
                                }
                                refValue.ReferRecord = rset[(int)indRefFld.Value];  // getting the exact member not recset itself
                                refValue.ResolveStatus = ResolvedStatus.Unresolved;
                                
                            }
                            else
                            {
                                needResolvePre = true;
                            }
                        }

                    }
                    else
                    {
                        needResolvePre = true;
                    }

                    if (needResolvePre)
                    {
                        var nCp = itemName.Type;
                        if (!TryResolvePrependValue(refFld, refValue, nCp))
                        {
                            refValue.ResolveStatus = ResolvedStatus.BombedOut;
                        }
                    }


                    refFld.CPValue = refValue;
                    return;
                }

                // A value already resolved normally is left as is; an Unresolved or BombedOut one
                // falls through to the error below.
                if (refFld.CPValue is BL.Compile.Interface.ReferenceValue && (refFld.CPValue as BL.Compile.Interface.ReferenceValue).ResolveStatus == ResolvedStatus.ResolvedNormal)
                {
                    return;
                }

            
                string errMsg = "Unresolved Reference field " + refFld.FullName + " RefField.CPValue=" +
                                refFld.CPValue;
                Loger.Error(errMsg);
                throw new Exception(errMsg);
            }
            else
            {
                // For ordinary fields the sync-reference marker is replaced by 0.
                if (field.CPValue == CPRefConst.CPSyncRefField)
                {
                    // Referred by sync refer
                    field.CPValue = 0;
                }
            }
        }

        /// <summary>
        /// Try resolve prepend value for an reference field
        /// </summary>
        /// <param name="refFld"></param>
        /// <param name="refValue"></param>
        /// <param name="refCPValue"></param>
        /// <returns>
        /// <c>true</c> if a PrependValue found; otherwise <c>false</c>
        /// </returns>
        bool TryResolvePrependValue(IRefField refFld, BL.Compile.Interface.ReferenceValue refValue, int refCPValue)
        {
            // Looks for the prepend entry whose CP value equals refCPValue; the ChoiceNotFound key
            // signals that there is no match.
            string v = refFld.PrependKeyValueList.FindStringValueByCPValue(refCPValue);
            if (v == BLElementsConst.ChoiceNotFound.Key)
            {
                return false;
            }

            // On a match, the field's value becomes the prepend string and the reference counts as
            // resolved normally.
            refFld.Value = v;
            refValue.IsPrependValue = true;
            refValue.ResolveStatus = ResolvedStatus.ResolvedNormal;

            Loger.Debug("Ref field " + refFld.FullName + " refer to prepend value " + v);
            return true;
        }
    }
}
