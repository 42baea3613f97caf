/*
 * Structure visitor that ignores all fields except reference fields and hands each of those to the
 * SetReferData it was created with.
 */
using BL.Core.Interface;



namespace Client.Commands.BEdit
{
    public class ReferFieldVisitor : Visitor
    {
        SetReferData _data;
        public ReferFieldVisitor(SetReferData data)
        {
            _data = data;
        }

        public override void VisitField(IField field)
        {
            if (!(field is IRefField))
            {
                return;
            }

            _data.AppendReferField(field as IRefField);
        }
    }


}
