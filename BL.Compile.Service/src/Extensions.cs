/*
 * Turns codeplug layout field descriptions into ILayout objects and a versioning attribute into a
 * callback identifier. The base-type Convert checks the concrete field type in a fixed order and
 * hands off to the matching overload. Each overload copies the name, byte offset and type-specific
 * settings into a layout object. Reference fields also build the IshType they point at.
 */
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Data;
using BL.Compile.Interface;
using BL.Core.BLRecordSet;
using BL.RFHooks;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Text;
using BL.Compile.Service.Callback;

namespace BL.Compile.Service
{
    internal static class Extensions
    {
        /// <summary>
        /// The first matching type test wins; a field type not listed here throws instead of
        /// returning null.
        /// </summary>
        public static ILayout Convert(this CPLField field)
        {
            if (field is CPLBoolField)
            {
                return (field as CPLBoolField).Convert();
            }
            else if (field is CPLByteArrayField)
            {
                return (field as CPLByteArrayField).Convert();
            }
            else if (field is CPLDynamicItemReferenceField)
            {
                return (field as CPLDynamicItemReferenceField).Convert();
            }
            else if (field is CPLIndexReferenceField)
            {
                return (field as CPLIndexReferenceField).Convert();
            }
            else if (field is CPLIntField)
            {
                return (field as CPLIntField).Convert();
            }
            else if (field is CPLIPAddressField)
            {
                return (field as CPLIPAddressField).Convert();
            }
            else if (field is CPLItemReferenceField)
            {
                return (field as CPLItemReferenceField).Convert();
            }
            else if (field is CPLStringField)
            {
                return (field as CPLStringField).Convert();
            }

            throw new Exception("invalid layout type.");
        }

        public static ILayout Convert(this CPLBoolField field)
        {
            return new BoolFieldLayout(field.Name, field.ByteOffset, field.BitOffset);
        }

        public static ILayout Convert(this CPLByteArrayField field)
        {
            return new ByteArrayFieldLayout(field.Name, field.ByteOffset, field.Size);
        }

        public static ILayout Convert(this CPLDynamicItemReferenceField field)
        {
            return new DynamicItemReferenceFieldLayout(field.Name, field.ByteOffset, field.ReferingIshNames,
                                                                                        field.Relationship);
        }


        /// <summary>
        /// The list header type is built from the field's own name, together with the referenced
        /// ISH type and the single-instance flag.
        /// </summary>
        public static ILayout Convert(this CPLIndexReferenceField field)
        {
            IshType type = new ListHeaderType(field.Name, field.ReferencingIshType, field.Refer_SingleInstance);

            return new IndexReferenceFieldLayout(field.Name, field.ByteOffset, type,
                                                field.Relationship);
        }


        /// <summary>
        /// Chooses between whole-byte and bit-packed layouts. With Size 2, a BitSize of 16 fills
        /// the bytes and takes the byte form; a BitSize of 12 takes the form that also carries the
        /// bit offset and bit size.
        /// </summary>
        public static ILayout Convert(this CPLIntField field)
        {
            if (field.BitSize == field.Size * 8)
            {
                return new IntFieldLayout(field.Name, field.Type, field.ByteOffset, field.Size);
            }

            return new IntFieldLayout(field.Name, field.Type, field.ByteOffset, field.BitOffset, field.BitSize);
        }

        public static ILayout Convert(this CPLIPAddressField field)
        {
            return new IPAddressFieldLayout(field.Name, field.ByteOffset, field.AddressType);
        }

        public static ILayout Convert(this CPLItemReferenceField field)
        {
            IshType type = null;
            // A reference to a composite block gets a CompositeType; every other referenced layout
            // type is treated as a list header.
            if (field.ReferencingLayoutType == StructureLayoutType.CompositeBlock)
            {
                type = new CompositeType(field.ReferencingIshName, field.ReferencingIshType, field.Refer_SingleInstance);
            }
            else
            {
                type = new ListHeaderType(field.ReferencingIshName, field.ReferencingIshType, field.Refer_SingleInstance);
            }

            return new ItemReferenceFieldLayout(field.Name, field.ByteOffset, type, field.Relationship);
        }

        /// <summary>
        /// String layouts carry the encoding, justification, length and terminator needed to read
        /// the text.
        /// </summary>
        public static ILayout Convert(this CPLStringField field)
        {
            return new StringFieldLayout(field.Name, field.Encoding, field.ByteOffset, field.Justification, field.StringLength, field.Terminator);
        }

        #region VersioningAttribute

        /// <summary>
        /// Only the product family and the version are copied; the version lands in CPVersion.
        /// </summary>
        public static CallbackIdentifier ToCallbackIdentifier(this Interface.VersioningAttribute vAttr)
        {
            return new CallbackIdentifier()
            {
                ProductFamily = vAttr.ProductFamily,
                CPVersion = vAttr.Version,
            };
        }

        #endregion
    }
}
