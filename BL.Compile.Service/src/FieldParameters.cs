/*
 * Carries per-field read settings into PBAParser.ReadField: block type and ID to select ISH
 * blocks, the field layout, byte order and layout standard for the unpacker, and flags for
 * indicator byte, checksum and legacy leniency.
 */
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;


namespace BL.Compile.Service
{
    internal class FieldParameters
    {
        public int BlkType { get; set; }
        public int BlkID { get; set; }
        public FieldLayout FieldLayout { get; set; }
        public ProductFamily ProductFamily { get; set; }     
        public CPLayout_Standard cpLayoutStd { get; set; }
        public bool IsBigEndian { get; set; }

        public bool ContainISHIndicator { get; set; }

        public bool ContainChecksum { get; set; }

        public bool IsLegacyCodeplug { get; set; }       
    }
}
