/*
 * Converts a RecSet used as a single record into an XML string of that record's field names and
 * values, and back again. Only direct IField children of the first record count, and fields
 * recognised by SetCommonFieldConst are excluded in both directions. BL to EM also skips virtual
 * fields and flags list fields in each pair. EM to BL appends a record first when the RecSet is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using BL.Utility;

namespace BL.RadioDataHandler.Interface
{
    /// <summary>
    /// This CE's basic logic for converting from complete BL fields collection into EM is concatenate all fields.
    /// 
    /// The concatenate rule is:
    /// NameAndValuePair list.
    /// </summary>
    public class CE_SingleInstanceRecSet_to_XMLString : CE_Base
    {
        #region constructor
        public CE_SingleInstanceRecSet_to_XMLString(ICE_Creater ce_Creater, MapOfSyncItem thisMapOfSyncItem)
            : base(ce_Creater, thisMapOfSyncItem)
        { }

        #endregion //constructor

        #region overriding ConvertFromEM2BL

        public override Dictionary<string, object> ConvertFromEM2BL(object emValue, List<INode> blNodes, object entityInstance)
        {
            if (null == emValue)
            {
                // A null EM value returns null, and no record is created.
                return null;
            }
            string XmlString = (string)emValue;
            var multipleFields = MultipleFieldsXML.DeserializeFromXML(XmlString);

            Dictionary<string, object> pairs = multipleFields.ConvertToDictionary();

            if (null != blNodes)
            {
                SyncDataUtility.AssertOnlyOne(blNodes);
                
                //Assert the record will exists always.

                IRecSet recSet = blNodes[0] as IRecSet;

                // An empty RecSet gets one record appended, so recSet[0] below exists.
                if ( recSet.TotalNum == 0)
                {
                    //Create the record.
                    recSet.AppendRecordWiChildSet();

                }

                // Only the first record is read or written; any further records are ignored.
                foreach (INode child in recSet[0].Children)
                {
                    if (child is IField && !SetCommonFieldConst.IsCommonField(child.Name))
                    {
                        IField field = child as IField;

                        // Fields absent from the XML keep their current value.
                        if (pairs.ContainsKey(field.Name))
                        {
                            field.SetFieldValue(pairs[field.Name]);
                        }
                    }
                }
            }
            // Returns every pair from the XML, including names no field matched.
            return pairs;
        }

        #endregion



        #region implements ConvertFromBL2EM
        public override object ConvertFromBL2EM(List<INode> blNodes)
        {
            MultipleFieldsXML result = new MultipleFieldsXML();

            SyncDataUtility.AssertOnlyOne(blNodes);

            IRecSet recSet = blNodes[0] as IRecSet;


            // An empty RecSet serializes to XML with no pairs rather than to null.
            if (recSet.Count() > 0)
            {
                foreach (INode child in recSet[0].Children)
                {
                    if (child is IField && !SetCommonFieldConst.IsCommonField(child.Name))
                    {
                        IField field = child as IField;

                        if (field.IsVirtual)
                            continue;

                        // The third argument flags list fields.
                        result.NameAndValueList.Add(new NameAndValue(field.Name, field.GetFieldValue(), field is IListField));

                    }
                }
            }
            return result.SerializeToXML(true);
        }
        #endregion
    }
}
