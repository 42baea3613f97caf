using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;

namespace BL.RadioDataHandler.Interface
{
    /// <summary>
    /// This CE's basic logic for converting from complete BL fields collection into EM is concatenate all fields.
    /// 
    /// The concatenate rule is:
    /// NameAndValuePair list.
    /// </summary>
    public class CE_MultiFields_ToXMLString_OneWay : CE_Base_OneWay
    {
        #region constructor
        public CE_MultiFields_ToXMLString_OneWay(ICE_Creater ce_Creater, MapOfSyncItem thisMapOfSyncItem)
            : base(ce_Creater, thisMapOfSyncItem)
        { }
        #endregion //constructor

        #region implements ConvertFromBL2EM
        public override object ConvertFromBL2EM(List<INode> blNodes)
        {
            MultipleFieldsXML result = new MultipleFieldsXML();

            foreach (INode node in blNodes)
            {
                if (!node.IsVirtual)
                {
                    result.NameAndValueList.Add(new NameAndValue(node.Name, (node as IField).GetFieldValue()));
                }
            }

            return result.SerializeToXML(true);
        }
        #endregion
    }
}
