/*
 * Handles global sets for one PAC. AppendGlobalSetDefStructure adds definition structure under the
 * configuration set's definition record for each cached global set that the document lacks at top
 * level and whose product-family mask overlaps the document's product line.
 * CreateGlobalSetDefaultRecord walks the whole document for global ref fields and resets some of
 * them to their defaults.
 */
using System.Collections.Generic;
using BL.Constructor.Interface;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Constructor.Service
{
    class GlobalSetUtility
    {
        PACType curPac;

        public GlobalSetUtility(PACType pacType)
        {
            curPac = pacType;
        }

        public void CreateGlobalSetDefaultRecord(IBLDocument doc, MVOEntry mvo)
        {
            IList<IField> refFields;
            using (FindGlobalRefFieldsVisitor visitor = new FindGlobalRefFieldsVisitor())
            {
                doc.Root.Accept(visitor);
                refFields = visitor.GlobalRefFields;
            }

            foreach (IField field in refFields)
            {
                // Only fields in user-created records that still hold the NoValidSelection key are
                // reset; system-created records and fields holding a real value are left
                // unchanged.
                if (field is IRefField && (field.Parent as IRecord).CreateRel == CreateRelationship.ByUser && (field as IRefField).Value == BLElementsConst.NoValidSelection.Key)
                {
                    (field as IRefField).Value = (field as IRefField).Default;
                }
            }
        }

        public void AppendGlobalSetDefStructure(IBLDocument doc)
        {
            IRecSet configSet = doc.ConfigurationSet;
            // View documents and documents without a configuration set get no global definitions.
            if (doc.DocMode == DocMode.ViewDocument || configSet == null)
            {
                return;
            }

            //if global sets are existing that they are inserted in defStructure during MVO.ApplyDefStructure
            //(field uuid is not 0 value).If they are not there, we need to add them to defstructure.
            //using default record to set the global refers for other records(ref to globla sets) in case of optionset.
            IList<string> names = StructureCache.GetGlobalSets(curPac);

            foreach (string name in names)
            {
                if (doc.Root.GetRecSetOfTopLevel(name) == null)
                {
                    DBNode node = StructureCache.GetStructureWithChildNode(name, curPac);
                    // Bitwise overlap test. For example, a node family of 0b0110 and a product
                    // line of 0b0010 give 0b0010, which is nonzero, so the set is added; a product
                    // line of 0b1000 gives 0, so the set is skipped.
                    if ((node.ProductFamily & (int)doc.ProductLine) != 0)
                    {
                        using (CreateBLDefStructVisitor visitor = new CreateBLDefStructVisitor(curPac))
                        {
                            node.Accept(visitor, (configSet as IRecSetInternal).DefRecord);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends a record with child sets to the named top-level record set and returns its UUID;
        /// if that set is missing, a plain System.Exception is thrown.
        /// </summary>
        static string CreateDefaultRecord(INode item, string recSetName)
        {
            IRecSet refRecSet = item.Document.Root.GetRecSetOfTopLevel(recSetName);
            if (null == refRecSet)
            {
                throw new System.Exception();
            }
            return refRecSet.AppendRecordWiChildSet().UUID;
        }
    }
}
