/*
 * Gathers names of shareable top sets for one product family. Each visited recset is looked up in
 * the structure cache for the family's product type. It is kept only if it belongs to the family,
 * is shareable, is neither implicit nor strict-reference-for-import, and has a type naming a
 * RelationShipType member. It must also pass the original-version support check. The result is
 * read through NonShareableTopSet.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BL.Constructor.Interface;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Utility;
using BL.RFHooks;

namespace BL.Constructor.Service
{
    public class GetShareableTopsetVisitor : DBNodeVisitor
    {
        ProductFamily _productFamily;
        List<string> shareableTopSet = new List<string>();
        public GetShareableTopsetVisitor(ProductFamily productFamily)
        {
            _productFamily = productFamily;
        }
        public List<string> NonShareableTopSet
        {
            get { return shareableTopSet; }
        }
        public override object VisitRecSet(DBNode node, object context)
        {
            PACType pacType = _productFamily.Convert();

            // Names not in the cached set structures give null and are skipped below.
            var tempNode = StructureCache.GetSetsStructureWithoutChildNode(pacType).ContainsKey(node.Name) ? StructureCache.GetSetsStructureWithoutChildNode(pacType)[node.Name, pacType] :null;
            //filter top set belongs to different ProductFamily
            if (tempNode == null || (tempNode.ProductFamily & (int)_productFamily) == 0)
            {
                return null;
            }

            if (tempNode.Shareable)
            {
                if (tempNode.Nature != NatureType.Implicit.ToString())
                {
                    // Enum.IsDefined with a string checks that the type text is exactly a member
                    // name of RelationShipType.
                    if (tempNode.Nature != NatureType.StrictReferenceSetForImport.ToString() && tempNode.Type != null && Enum.IsDefined(typeof(RelationShipType), tempNode.Type)
                        )
                    {
                        var originalVersionDic = OriginalVersionUtility.GetRecsetOriginalVerion(pacType, (ProductFamily)tempNode.ProductFamily, node.Name);
                        // Sets whose original version is unsupported for their product family are
                        // left out.
                        if (!OriginalVersionUtility.CheckRecsetIfSupportted((ProductFamily)tempNode.ProductFamily, originalVersionDic))
                        {
                            return null;
                        }
                        shareableTopSet.Add(node.Name);
                    }
                }
            }
            return null;
        }

    }
}
