/*
 * Links blocks that are embedded through an upward item reference to the record that embeds them.
 * For each field with an upward ItemReferenceFieldLayout, the IshItemName in its CPValue gives an
 * ISH type and an instance. The type is mapped to a block type name through the layouts of the
 * PartitionCollection passed as context. That block type's record at the instance index then gets
 * the field's parent record as its SyncRefCPRecord.
 */
using BL.Compile.Core.Definitions;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.Utility;
using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;
using System;

namespace BL.Compile.Core.CPVisitor
{
    internal class ResolveCPReferenceVisitor : CPAVisitor
    {
      private ICPDocument DOC;

      public ResolveCPReferenceVisitor(ICPDocument cpDoc)
      {
          DOC = cpDoc;
      }

      public override object VisitField(ICPField field, object context)
      {
          var pc = context as PartitionCollection;
          if ((field as ICPElement).Layout is ItemReferenceFieldLayout)
          {
              var refLayout = (field as ICPElement).Layout as ItemReferenceFieldLayout;
              if (refLayout.Relationship == ReferenceRelationship.ReferenceUp)
              {
                // Upward reference fields must hold an IshItemName; the cast throws
                // InvalidCastException for a non-null value of another type.
                var name = (IshItemName) field.CPValue;
                var itemType = name.Type;
                int instance = name.Id;

                // Type 0 marks an empty sync reference and is only logged.
                if(itemType!=0)
                  {
                      var structName = GetIshNameByType(pc, itemType);
                      // A type with no matching layout yields a null name; a missing block type
                      // throws.
                      var blockType = DOC[structName];
                      if (blockType == null)
                      {
                          throw new Exception("Cannot found Block Type : " + structName);
                      }

                      // The item id is used directly as the record index within the block type.
                      var block = blockType.CPRecords[instance];
                      if (block == null)
                      {
                          throw new Exception("Cannot found Block Record: " + structName + "[" + instance + "]");
                      }
                      var embeddedRecord = (field as ICPElement).Parent as ICPRecord;
                      block.SyncRefCPRecord = embeddedRecord;

                      Loger.Debug("Block " + block.FullName + " is embedded to " + embeddedRecord.FullName);
                  }
                  else
                  {
                      Loger.Debug("Sync Refer Type is 0 - " + field.FieldName);
                  }
              }
          }
          return context;
      }

      string GetIshNameByType(PartitionCollection partitions, int ishType)
      {
          foreach (var partition in partitions)
          {
              foreach (var structureLayout in partition.Layouts)
              {
                  // Only the first ISH type of each layout is compared, and the first matching
                  // layout in partition order wins.
                  if (ishType == structureLayout.IshTypes[0].Value)
                  {
                      return structureLayout.Name;
                  }
              }
          }

          return null;
      }
    }
}
