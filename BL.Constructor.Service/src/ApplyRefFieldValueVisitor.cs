using System.Linq;
using BL.Core.Interface;

namespace BL.Constructor.Service
{
    /// <summary>
    /// Apply the ref field  value.no need the current value that as as same as default，and get the solution is different to 09u
    /// we need to follow the rules
    /// Then rules are
    /// 1.all the broken ref field set to default
    /// </summary>
    public class ApplyRefFieldValueVisitor : Visitor
    {
        public override void VisitField(IField field)
        {
            //1.only for ref field and created by user  exclude global ref field
            if (!(field is IRefField) || (field.Parent as IRecord).CreateRel != CreateRelationship.ByUser)
            {
                return;
            }

            IRefField refField = field as IRefField; 

            //Global field should not be updated to default,because there maybe multi product family in one dm
            if (refField.GlobalRefer)
            {
                return;
            }

            //1.check if the ref file is broken,but unique no need to check
            //2.check if ref field value  is in prepend key,if ref field value  is in prepend key ,it is not broken
            if (!refField.Value.IsUnqiueRecordIdentifier() && !refField.PrependKeys.Contains(refField.Value))
            {
                //if it is nest ref field
                IRefField tempField = refField;
                if (refField.MasterFieldPath != null)
                {
                    IRecord record = tempField.Parent as IRecord;
                    foreach (string path in refField.MasterFieldPath)
                    {
                        tempField = record.GetNode(path) as IRefField;
                        if (tempField != null && !tempField.Value.IsUnqiueRecordIdentifier() && !tempField.PrependKeys.Contains(tempField.Value))
                        {
                            tempField.Value = tempField.Default;
                        }

                    }
                }
                
                //ignore accesssability and add.
                refField.Value = refField.Default;
            }
           
        }
    }
}
