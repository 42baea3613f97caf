using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.Utility;
using BL.Compile.Definitions;
using BL.Compile.Interface.CPVisitor;
using System.Linq;

namespace BL.Compile.Core.CPVisitor
{
    using Interface = BL.Compile.Interface;

    /// <summary>
    /// Complete one cp with validate, that is to say, add missing default big element like record and so on.
    /// At the same time, a little validating and format will be made cause a dummy.cp has more details
    /// than a cp file created by codeplug importer or user's creating.
    /// </summary>
    internal class CompleteCPStructureVisitor : CPAVisitor
    {
        private Ish.Codeplug codeplug;

        /// <summary>
        /// ctor.
        /// </summary>
        /// <param name="codeplug">The codeplug</param>
        internal CompleteCPStructureVisitor(Ish.Codeplug codeplug)
        {
            this.codeplug = codeplug;
        }

        #region Override Methods
        /// <summary>
        /// Complete cp field.
        /// </summary>
        /// <param name="field">field</param>
        /// <param name="context">Who visits this.</param>
        /// <returns>context</returns>
        public override object VisitField(Interface.ICPField field, object context)
        {
            if (field.BLField == null)
            {
                Loger.Warn("Obsoleted CP Field: " + (field as Interface.ICPElement).FullName);
            }
            return context;
        }

        /// <summary>
        /// Complete cp record. 
        /// Will add a missing default cp listentry to `every empty` cp record if the cp record is `list` type; 
        /// Will add missing cp fields of mapping to "MissingMappingLayout" from cp record context(parent cp record layout)
        /// </summary>
        /// <param name="record">record</param>
        /// <param name="context">Who visits this, can be a cp record or cp listentry.</param>
        /// <returns>DefaultListEntry</returns>
        public override object VisitRecord(Interface.ICPRecord record, object context)
        {
            Interface.ICPRecord recordContext = context as Interface.ICPRecord;

            // Add missing cp fields(only dummy field) of ByLayout-mapping meta to "MissingMappingLayout" from cp record context(parent cp record layout)
            foreach (Interface.ICPField ctxField in recordContext)
            {
                if (record[ctxField.FieldName] == null)
                {
                    Loger.Debug("Mapped dummy field " + ctxField.FieldName + " to " + record.FullName);
                    record[ctxField.FieldName] = ctxField;
                }
            }

            if (record.CPListEntries.Count() == 0 && record.Layout is ListLayout && !(record.Layout as ListLayout).AllowEmptyList)
            {
                record.AppendOneDefaultListEntry();
                Loger.Debug("Append one default list entry to empty cprecord(allowemptylist=false) : " + record.FullName);
            }

            // Record maybe created by dummy.cp, it has a ishitem already.
            if (record.IshItem == null)
            {
                // Not only `structure` record is a container
                // It has layout definition with two cases:
                // Case1: it is ListLayout(ArrayLayout) by ByLayout-mapping xml
                // Case2: it is StructureLayout by ByLayout-mapping xml
                Ish.IshType ishType = (record.Layout as StructureLayout).IshTypes[0];
                int typeId = IshItemHelper.GetNextTypeId(ishType);
                record.IshItem = new Interface.IshItemName(ishType.Value, typeId);
            }

            return recordContext.DefaultListEntry; // Maybe null.
        }

        /// <summary>
        /// Complete cp listentry. 
        /// Will add missing cp fields of mapping to preceding cp listentries from cp listentry context.
        /// </summary>
        /// <param name="entry">cp listentry</param>
        /// <param name="context">Who visits this, can be a cp record or cp listentry.</param>
        /// <returns>context</returns>
        public override object VisitListEntry(Interface.ICPListEntry entry, object context)
        {
            // Add missing cp fields(only dummy field) of ByLayout-mapping meta to "MissingMappingLayout" from cp listentry context(preceding cp listentry layout)
            foreach (Interface.ICPField ctxField in context as Interface.ICPListEntry)
            {
                if (entry[ctxField.FieldName] == null)
                {
                    Loger.Debug("Mapped dummy field " + ctxField.FieldName + " to " + entry.FullName);
                    entry[ctxField.FieldName] = ctxField;
                }
            }
            return context;
        }

        public override object VisitBlockType(Interface.ICPBlockType blk, object context)
        {
            ListLayout listlayoutObj = (blk.Layout as ListLayout);
            if (listlayoutObj != null && !listlayoutObj.AllowBlockNotExist && blk.Count() == 0)
            {
                blk.AppendOneDefaultRecord();
                Loger.Debug("Append one default record to empty-single-instance-list-block type : " + blk.Name);
            }

            return blk.DefaultRecord;
        }

        #endregion
    }
}
