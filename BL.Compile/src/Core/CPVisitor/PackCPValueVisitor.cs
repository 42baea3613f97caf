/*
 * Drives an ICPWriter through a CP document walk, turning each visit into a write call in document
 * order. The CP header comes first; each record then gets a header, body fields, end of body and
 * tailer, list entries are bracketed by begin and end calls, and the CP tailer comes last. The
 * context passed through the visits changes kind: the Codeplug at document level, then the IshType
 * returned by VisitBlockType, then the item context created in VisitRecord for that record's
 * fields and list entries. When the writer supplies no item context, a default IshItemContext is
 * built. Its block layout is then adjusted by a modifier delegate found for the record's parent
 * block type.
 */
using System;
using BL.Compile.Core.Definitions;
using BL.Compile.Core.Interface;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.Utility;
using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;
using BL.Core.Interface;
using System.Linq;
using System.Reflection;
using BL.Compile.Interface.DataContract;

namespace BL.Compile.Core.CPVisitor
{
    internal class PackCPValueVisitor : CPAVisitor
    {
        private IContextHelper contextFinder;

        private IBLDocument _blDoc;

        private Codeplug _codeplug;

        PackUnpackContext _context;

        ICPWriter _cpWriter = null;

        LogHelper _logHelper = new LogHelper();

        // ReSharper disable NotAccessedField.Local

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ctx"> </param>
        /// <param name="cpWriter"> </param>
        /// <param name="doc"> </param>
        /// <param name="fieldFinder"> </param>
        /// <param name="logHelper"> </param>
        public PackCPValueVisitor(PackUnpackContext ctx, ICPWriter cpWriter, IBLDocument doc, IContextHelper fieldFinder,
                                  LogHelper logHelper)
        {
            _context = ctx;
            _cpWriter = cpWriter;

            _logHelper = logHelper;
            _blDoc = doc;
            contextFinder = fieldFinder;
        }

        // ReSharper restore NotAccessedField.Local


        /// <summary>
        /// Pack each CPField
        /// </summary>
        /// <param name="field"> </param>
        /// <param name="context"> </param>
        /// <returns> C# compatible object in context </returns>
        public override object VisitField(ICPField field, object context)
        {
            // Expects the ItemContext returned by VisitRecord; any other context becomes null and
            // is passed to the writer as null.
            var itCtx = context as ItemContext;

                Loger.Debug("Packing field<" + (field as ICPElement).FullName + ">: " + field.CPValue + " - " + field.BLValue + " - " + field.BLPath);

            _cpWriter.WriteBlockBodyField(itCtx, field);

            return context;
        }

        /// <summary>
        /// Pack each CPRecord
        /// </summary>
        /// <param name="record"> </param>
        /// <param name="context"> </param>
        /// <returns> C# compatible object in context </returns>
        public override object VisitRecord(ICPRecord record, object context)
        {
            // At record level the context is the IshType returned by VisitBlockType.
            var type = context as IshType;

            // A writer may supply its own item context; null selects the default ISH path below.
            var itCtx = _cpWriter.CreateItemContext();

            if (itCtx == null)
            {
                itCtx = new IshItemContext(type);
                // Layout modifiers are applied only to contexts built here, never to contexts the
                // writer supplies.
                FixupCPLayoutSetting(record, itCtx as IshItemContext);
            }

            _cpWriter.WriteBlockHeader(itCtx, record);

            // Returning the item context makes it the context for this record's fields, list
            // entries and end visits.
            return itCtx;
        }


        public override object EndVisitRecordFields(ICPRecord record, object context)
        {
            var itCtx = context as ItemContext;

            _cpWriter.EndWriteBlockBody(itCtx, record);

            return context;
        }

        public override object EndVisitRecord(ICPRecord record, object context)
        {
            var itCtx = context as ItemContext;

            _cpWriter.WriteBlockTailer(itCtx, record);


            return context;
        }


        public override object VisitBlockType(ICPBlockType blk, object context)
        {
            IshType blockIshType;

            // The ISH type is resolved by block name from the Codeplug passed in as context; an
            // unknown name stops packing with an exception.
            blockIshType = Utilities.GetIshTypeFromName(context as Codeplug, blk.Name);

            if (blockIshType == null)
            {
                throw new Exception("not found ish type " + blk.Name);
            }

            Loger.Debug(string.Concat("\nPacking block type: ", blk.Name, " - ", blockIshType.Value));

            // for block type with no record, pack it as an empty ISH item 
            if (blk.Count() == 0)
            {
                // A block type with no records is only logged here and still returns its IshType.
                Loger.Debug("Empty block type: " + blk.Name);
            }

            return blockIshType;
        }

        public override object BeginVisitListEntry(ICPListEntry entry, object context)
        {
            var itCtx = context as ItemContext;
            // Each list entry is bracketed by BeginWriteListEntry and EndWriteListEntry with the
            // record's item context, which passes through unchanged.
            _cpWriter.BeginWriteListEntry(itCtx,entry);

            return context;

        }

        public override object VisitListEntry(ICPListEntry entry, object context)
        {
            Loger.Debug("\nPacking list entry: " + entry.Index);
            return context;
        }

        public override object EndVisitListEntry(ICPListEntry entry, object context)
        {
            var itCtx = context as ItemContext;
            _cpWriter.EndWriteListEntry(itCtx, entry);
            return context;
        }

        /// <summary>
        /// Pack CP document
        /// </summary>
        /// <param name="context">
        /// </param>
        /// <returns>
        /// The unchanged context.
        /// </returns>
        public override object VisitDocument(ICPDocument cPDocument, object context)
        {
            Loger.Debug("Start Packing...");

            // Stored in _codeplug; the same Codeplug also flows on as the context that
            // VisitBlockType reads.
            _codeplug = context as Codeplug;

            // The CP header is written before any block, and EndVisitDocument writes the tailer
            // after all of them.
            _cpWriter.WriteCPHeader();

            return context;
        }

        public override object EndVisitDocument(ICPDocument cPDocument, object context)
        {
            Loger.Debug("Finished Packing...");
            _cpWriter.WriteCPTailer();
            return context;
        }

        void FixupCPLayoutSetting(ICPRecord record, IshItemContext itCtx)
        {
            // The layout object is changed in place through reflection, so the new settings apply
            // to this item context's packing.
            var structLayout = itCtx.blkLayout;

            // override blkLayout setting with Modifier
            var parentBlockTypeName = record.Parent.Name;
            // The modifier is looked up by the parent block type's name. A result that is not a
            // GetCPLayoutModifier delegate, or a null BL document, skips all fixups.
            GetCPLayoutModifier getModifier =
                contextFinder.FindCPLayoutModifier(parentBlockTypeName) as GetCPLayoutModifier;
            if (getModifier != null && this._blDoc != null)
            {
                var modifierValue = getModifier(record, _blDoc);
                if (modifierValue != null && modifierValue.Count() > 0)
                {
                    foreach (var modifierContext in modifierValue)
                    {
                        // Each modifier entry names a public property of the layout's runtime type
                        // and the value to set. For example, PropertyName "X" with Value 5 sets
                        // layout.X to 5. A name that matches no property throws.
                        var propInfo = structLayout.GetType().GetProperty(modifierContext.PropertyName);
                        if (propInfo == null)
                        {
                            throw new Exception("Property not found: " + modifierContext.PropertyName);
                        }
                        propInfo.SetValue(structLayout, modifierContext.Value);
                    }
                }
            }
        }
    }
}
