/*
 * Fills in reference fields from the virtual CP field map. Each visited field that is an IRefField
 * and has a map entry for its rec set and name gets its available refer set names, an optional
 * master field path and an optional prepend list. The prepend list is either a built-in single
 * dummy choice or a list looked up through the CompileManager. A static helper builds a path to
 * the first rec set found under a given name by running FindRecsetByNameVisitor over the document
 * root.
 */
using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Compile.Metadata;
using BL.Core.Interface;
using BL.RFHooks;
using System;
using System.Collections.Generic;
namespace BL.Compile.Service.BLVisitors
{
    /// <summary>
    /// init ref field: assign master field, refer set avai type list and prepend list;
    /// </summary>
    internal class InitVirtuslCPRefFldVisitor : Visitor
    {
        private VirtualCPFieldMap virtualMap;
        /// <summary>
        /// Used for both splitting the map strings and joining them again in the debug log.
        /// </summary>
        private const char RefSetNameSplitChar = ';';
        private CompileManager compileManager = null;
        internal InitVirtuslCPRefFldVisitor(VirtualCPFieldMap map,CompileManager _compileManager)
        {
            virtualMap = map;
            this.compileManager = _compileManager;
        }
        public override void VisitField(IField a)
        {
            if (a is IRefField)
            {
                // A null result means the field has no virtual entry, so it is left untouched.
                CPField virtualField = AddVirtualCPNodeVisitor.FindVirtualField(virtualMap, a.RecSet, a.Name);
                if (virtualField != null)
                {
                    IRefField refField = a as IRefField;

                    // For example, "A;B" splits into two entries, and each is passed through
                    // TrimSpaceForStringArray.
                    string[] referSetNames = virtualField.ReferSetName.Split(RefSetNameSplitChar).TrimSpaceForStringArray();
                    refField.AvaiRefSetTypeLstOriginal = referSetNames;
                    Loger.Debug("Ref field " + refField.FullName + " AvaiRefSetTypeLst= " + string.Join(RefSetNameSplitChar.ToString(), referSetNames));

                    // When MasterField is empty, the existing MasterFieldPath is kept.
                    if (!string.IsNullOrEmpty(virtualField.MasterField))
                    {
                        refField.MasterFieldPath = virtualField.MasterField.Split(RefSetNameSplitChar).TrimSpaceForStringArray();
                        Loger.Debug("Ref field " + refField.FullName + " MasterFieldPath= " + virtualField.MasterField.ToString());
                    }

                    if (!string.IsNullOrEmpty(virtualField.PrependList))
                    {
                        // This exact string selects the built-in dummy choice instead of a lookup
                        // by name.
                        if (virtualField.PrependList == "Default_Virtual_CP_RefField_Lov")
                        {
                            ValueChoiceInfo bf = new ValueChoiceInfo()
                            {
                                Name = Default_Virtual_CP_RefField_Lov.__ID_DUMMY_CHOICE__.Key,
                                Visibility = true
                            };
                            // A new list replaces any earlier one, so the field ends up with
                            // exactly one entry: the dummy choice's Value.Value as key and its Key
                            // as the choice name.
                            refField.PrependKeyValueList = new List<KeyValuePair<int, ValueChoiceInfo>>();
                            refField.PrependKeyValueList.Add(new KeyValuePair<int, ValueChoiceInfo>(Default_Virtual_CP_RefField_Lov.__ID_DUMMY_CHOICE__.Value.Value, bf));
                        }
                        else
                        {
                            // Any other name is resolved through the compile manager's value
                            // choice map.
                            refField.PrependKeyValueList = compileManager.GetValueChoiceMap(virtualField.PrependList);
                        }
                        Loger.Debug("Ref field " + refField.FullName + " PrependKeyValueList= " + refField.PrependKeyValueList.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Searches only the structure when the parent rec set is in the structure, and otherwise
        /// the whole document tree. It takes the first match, so an empty result makes the index
        /// throw.
        /// </summary>
        private static string GetFieldRerferPath(string referSetName, IRecSet parent)
        {
            IRecSet refSet = null;
            List<IRecSet> foundRecSets = null;
            using (FindRecsetByNameVisitor visitor = new FindRecsetByNameVisitor(referSetName))
            {
                if (parent.IsRecsetInStructure())
                {
                    parent.Document.Root.AcceptStructureOnly(visitor);
                }
                else
                {
                    parent.Document.Root.Accept(visitor);
                }

                // The list is read inside the using block, before the visitor is disposed.
                foundRecSets = visitor.FoundRecSets;
            }

            refSet = foundRecSets[0];
            string path = refSet.FullName;
            // For example, "Root.Configs[%d].Zone" becomes "Root.Configs[0].Zone", which points at
            // the first record.
            path = path.Replace("Configs[%d]", "Configs[0]"); //first record path
            // For a single-instance top-level rec set, its own "[%d]" index is also fixed to 0.
            if (IsTopLevelSingleInstanceRecSet(refSet.RecSet))
            {
                path = path.Replace(refSet.RecSet.Name + "[%d]", refSet.RecSet.Name + "[0]");
            }

            return path.AppendBLPathSeperator();
        }

        /// <summary>
        /// True only when both MaxNum and MaxPoolNum are 1.
        /// </summary>
        private static bool IsTopLevelSingleInstanceRecSet(IRecSet recset)
        {
            return recset.MaxNum == 1 && recset.MaxPoolNum == 1;
        }
    }
}
