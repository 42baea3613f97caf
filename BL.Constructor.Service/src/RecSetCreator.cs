/*
 * Builds one recset node for a document under a parent set, driven by a DBNode from the display
 * structure. Create resolves the set's full structure from StructureCache by name, then returns
 * null for nodes filtered out by name, product line or supported version, and returns an existing
 * child of the same name instead of creating a duplicate. Otherwise it creates the recset through
 * ElementFactorySingleton, fills its limits, type and flags from the structure and BLAttrService
 * settings, adds it to the parent and only then attaches dependencies. The private helpers supply
 * those derived values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BL.Constructor.Attribute;
using BL.Core.ConstraintsBuilder;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Constructor.Service
{
    /// <summary>
    /// Recset creator class.
    /// </summary>
    internal class RecSetCreator
    {
        /// <summary>
        /// Current PAC.
        /// </summary>
        private PACType curPac;

        /// <summary>
        /// Initializes a new instance of the RecSetCreator class.
        /// </summary>
        /// <param name="pacType">Pac type.</param>
        public RecSetCreator(PACType pacType)
        {
            this.curPac = pacType;
        }

        /// <summary>
        /// Create recordset of document each node.
        /// </summary>
        /// <param name="dbStruct">Current node.</param>
        /// <param name="context">The context of recset.</param>
        /// <returns>Recordset.</returns>
        public ISet Create(DBNode dbStruct, object context)
        {
            // The context must be an ISet; parentSet is read below without a null check.
            ISet parentSet = context as ISet;

            // ContainsKey guards the PAC indexer, so only names already in the cache are looked up
            // and the indexer's embedded-resource load path is not reached from here.
            DBNode setDbNode = StructureCache.GetSetsStructureWithoutChildNode(this.curPac).ContainsKey(dbStruct.Name)
                ? StructureCache.GetSetsStructureWithoutChildNode(this.curPac)[dbStruct.Name, this.curPac]
                : null;

            if (setDbNode == null)
            {
                // A name missing from the cache stops creation with an exception carrying both the
                // PAC and the node name.
                throw new ArgumentNullException(string.Format(CultureInfo.InvariantCulture, "Get structure failed. PAC: {0} DBNode: {1}", this.curPac, dbStruct.Name));
            }

            // Skips empty names, and in Full mode skips any Set-type node other than Configs whose
            // product-family bits share none with the document's product line; for example bits
            // 0b0100 against a product line of 0b0011 give 0, so null is returned. Field-type
            // nodes pass this filter.
            if (string.IsNullOrEmpty(dbStruct.Name) ||
                (setDbNode != null
                && parentSet.Document.DocMode == DocMode.Full
                && this.GetRecSetType(dbStruct.Name, setDbNode) != SetType.Field //// filter childSet
                && setDbNode.Name != "Configs" //// Filter Configs     
                && (setDbNode.ProductFamily & (int)parentSet.Document.ProductLine) == 0) //// Productline filter
                )
            {
                return null;
            }

            // Masking with the PAC's families keeps the version lookup to families this PAC
            // actually handles.
            Dictionary<ProductFamily, string> supportVersionList = OriginalVersionUtility.GetRecsetOriginalVerion(this.curPac, (ProductFamily)setDbNode.ProductFamily & this.curPac.GetProductFamiliesEnum(), dbStruct.Name);

            // Recsets added directly under the root skip the supported-version check.
            if (!parentSet.IsTheRootNode() && !OriginalVersionUtility.CheckRecsetIfSupportted((ProductFamily)setDbNode.ProductFamily & this.curPac.GetProductFamiliesEnum(), supportVersionList))
            {
                return null;
            }

            IRecSet recSet = parentSet.GetChild(dbStruct.Name) as IRecSet;

            //// Reuse the existing recset of the same name.
            if (recSet != null)
            {
                // Returning the existing child makes repeated calls for the same name idempotent.
                return recSet;
            }

            int maxNumber = this.GetMaxNumber(parentSet.Document.DocMode, setDbNode);

            recSet = ElementFactorySingleton.Factory.CreateRecSet(dbStruct.Name, 0, maxNumber);
            recSet.AlwaysInVisible = !setDbNode.IsVisible;
            recSet.MaxPoolNum = GetMaxPoolNumber(parentSet.Document.DocMode, setDbNode);
            recSet.IsVirtual = setDbNode.Nature == NatureType.Virtual.ToString();
            recSet.IsRadioSpecific = setDbNode.Nature == NatureType.RadioSpecific.ToString();
            recSet.RecSetType = this.GetRecSetType(dbStruct.Name, setDbNode);
            recSet.RecSetNatureType = (NatureType)Enum.Parse(typeof(NatureType), setDbNode.Nature);
            recSet.ResideProductFamily = (ProductFamily)setDbNode.ProductFamily;
            recSet.IsShareableSet = setDbNode.Shareable;
            recSet.IgnoreMinNumValidation = this.IsNeed2IgnoreMinNumValidationInEditMode(dbStruct.Name);

            // A field-type recset inside a weak-type pool is flagged as embedded in that pool.
            if (recSet.RecSetType == SetType.Field && parentSet is IRecSet && ((IRecSet)parentSet).IsWeakTypePool)
            {
                recSet.IsEmbeddedWeakTypePool = true;
            }

            recSet.IsMandatory = BLAttrService.Instance(this.curPac).GetMandatoryRecsets().Contains(recSet.Name);
            recSet.WeakTypeFieldName = BLLoaderFactory.Instance(this.curPac).RetrieveTypeField(recSet.Name);

            recSet.IsWeakTypePool = BLAttrService.Instance(this.curPac).GetRecsetIsSharePoolNumber(recSet.Name);

            SetShareRecordNumber(recSet);

            // Field-type recsets outside the product line survive the filter above, so in Full
            // mode they are kept but marked tiered out rather than dropped.
            if (parentSet.Document.DocMode == DocMode.Full && setDbNode.Name != "Configs" && (setDbNode.ProductFamily & (int)parentSet.Document.ProductLine) == 0)
            {
                recSet.TieredOut = true;
            }
            
            // Runs before AddChild so the parent receives the recset with its final visibility and
            // applicability.
            ProcessPhonexRecset(parentSet, recSet);

            // The recset is attached to its parent before dependencies are attached, which lets
            // AttachRecSet see it in the tree.
            parentSet.AddChild(recSet);

            new AttachDepUtility(this.curPac, null).AttachRecSet(recSet);

            return recSet;
        }

        private static void ProcessPhonexRecset(ISet parentSet, IRecSet newSet)
        {
            bool retvalue = false;
            if (parentSet.Document.DocMode == DocMode.Edit)
            {
                // Edit documents use the set-mode rule; every other mode uses the
                // configuration-mode rule.
                retvalue = PhoenixTempRemove.IsElementUsedforPhoenixOnlyUponSetMode(parentSet.Document.ProductLine, newSet.ResideProductFamily);
            }
            else
            {
                retvalue = PhoenixTempRemove.IsElementUsedPhoenixOnlyUponConfigurationMode(parentSet.Document.ProductLine, newSet.ResideProductFamily);
            }
            
            if (retvalue)
            {
                newSet.Visible = false;
                newSet.Applicable = false;
            }
        }

        private bool IsNeed2IgnoreMinNumValidationInEditMode(string recsetName)
        {
            // Sets listed in FixupMinNumInvalidSets have their minimum-count validation ignored; a
            // null list means none are.
            var recsetList = RecsetSetting.GetRecsetSettings(this.curPac).FixupMinNumInvalidSets;

            if (recsetList == null)
            {
                return false;
            }

            return recsetList.Exists(x => x.RecsetName == recsetName);
        }

        private void SetShareRecordNumber(IRecSet set)
        {
            // Only the first group containing this name is used; its whole list is shared, not
            // copied.
            ShareRecNumSetDesc shareRecNumSetDesc = BLAttrService.Instance(this.curPac).GetShareRecNumSets().FirstOrDefault(t => t.SetList.Contains(set.Name));

            if (shareRecNumSetDesc != null)
            {
                set.ShareRecNumSetLst = shareRecNumSetDesc.SetList;
            }
        }

        private int GetMaxNumber(DocMode docMode, DBNode curNode)
        {
            // Full mode: Configs or any Aggregation node gives 1, other nodes 5000; any other mode
            // gives int.MaxValue, so a Containment child in Full mode yields 5000.
            int maxNumber = curNode.Name == "Configs" ? 1 : 5000;

            if (docMode == DocMode.Full)
            {
                if (curNode.Type == RelationShipType.Aggregation.ToString())
                {
                    maxNumber = 1;
                }
            }
            else
            {
                maxNumber = int.MaxValue;
            }

            return maxNumber;
        }

        private int GetMaxPoolNumber(DocMode docMode, DBNode curNode)
        {
            // Aggregation nodes in Full mode hold a single pooled record; all other cases are
            // unbounded.
            if (docMode == DocMode.Full)
            {
                if (curNode.Type == RelationShipType.Aggregation.ToString())
                {
                    return 1;
                }
                else
                {
                    return int.MaxValue;
                }
            }
            else
            {
                return int.MaxValue;
            }
        }

        /// <summary>
        /// Get ISet type.
        /// </summary>
        /// <param name="setName">Set name data.</param>
        /// <param name="structure">DBNode structure.</param>
        /// <returns>SetType.</returns>
        private SetType GetRecSetType(string setName, DBNode structure)
        {
            // Configs is tested first, so it is a Configuration even if its relationship type
            // would make it a Set.
            if (setName == "Configs")
            {
                return SetType.Configuration;
            }
            else if (structure.Type == RelationShipType.Containment.ToString() || structure.Type == RelationShipType.Aggregation.ToString())
            {
                return SetType.Set;
            }
            else
            {
                return SetType.Field;
            }
        }
    }
}
