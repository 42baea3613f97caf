/*
 * Packs several BL fields into one XML string of name and value pairs on the EM side, and unpacks
 * such a string back onto BL fields. BL to EM adds every non-virtual node by name. EM to BL
 * deserializes the XML, sets each given field that has a non-null value under its name, and
 * returns all pairs as a dictionary.
 */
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
    public class CE_MultiFields_ToXMLString : CE_Base
    {
        #region constructor
        public CE_MultiFields_ToXMLString(ICE_Creater ce_Creater, MapOfSyncItem thisMapOfSyncItem)
            : base(ce_Creater, thisMapOfSyncItem)
        { }
        #endregion //constructor

        #region overriding ConvertFromEM2BL
        
        /// <param name="blNodes">must be IField type.</param>
        public override Dictionary<string, object> ConvertFromEM2BL(object emValue, List<INode> blNodes, object entityInstance)
        {
            // A null EM value returns null and sets no field.
            if (null == emValue)
            {
                return null;
            }
            string XmlString = (string)emValue;
            MultipleFieldsXML multipleFields = MultipleFieldsXML.DeserializeFromXML(XmlString);



            if (null != blNodes)
            {
                foreach (INode node in blNodes)
                {
                    // The lookup is by node name; a field with no matching entry, or with a null
                    // value, keeps its current value.
                    object tmpValue = multipleFields.GetValue(node.Name);
                    if (null != tmpValue)
                    {
                        (node as IField).SetFieldValue(tmpValue);
                    }
                }
            }
            // The dictionary holds every pair from the XML, including names that match no BL node.
            return multipleFields.ConvertToDictionary();
        }


        #endregion



        #region implements ConvertFromBL2EM
        public override object ConvertFromBL2EM(List<INode> blNodes)
        {
            MultipleFieldsXML result = new MultipleFieldsXML();

            foreach (INode node in blNodes)
            {
                // Virtual nodes are left out of the XML, so on the EM to BL path they find no
                // value and are not set.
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
