/*
 * Gathers string constants for node attribute keys, grouped loosely as value rules (applicability,
 * editability, validity, defaults, value setters, masks), range limits, set limits and record
 * moves, and add or delete prechecks. Several values differ from their constant names; for
 * example, VALID_AllInOne holds "ValidAll" and PreCheckValue holds "PreCheck4SetValue", so the
 * string, not the name, is the key text. These are const fields, so other assemblies compile the
 * values in and must be rebuilt when a value changes.
 */
namespace BL.Core.Interface
{
    public static class Attri
    {
        public const string APPLICABLE = "Applicable";
        public const string EDITABLE = "Editable";
        public const string VALID = "Valid";
        public const string VALID_AllInOne = "ValidAll"; // Valid + Default val
        public const string DEFAULT = "Default";
        public const string PassiveValueSetter = "PassiveValueSetter";
        public const string ActiveValueSetter = "ActiveValueSetter";
        public const string VISIBLE = "Visible";
        public const string VALID_ITEMVALUE = "Valid_ItemValue";

        /******************************************************************/
        //In order to fulfill the requirement of BlueToothMAC and ZigBeeMAC, 
        //"PreCheckValue" and "ValueConvertBack" are created and added into the codes.
        public const string PreCheckValue = "PreCheck4SetValue";
        public const string ValueConvertBack = "ValueConverterToSetValue";
        public const string ValueMask = "ValueMask";
        /********************************************************************/

        public const string NewTopRecordExtension = "NewTopSetExtesion";
        public const string NewFixup_TopRecordExtension = "NewFixupTopRecordExtension";
        public const string NewFixup_TopSetExtension = "NewFixupTopSetExtension";

        public const string PackPBAUsed = "PackPBAUsed";
        public const string WeakTypeStaticTieredOut = "WeakTypeTieredOut";

        public const string MAXLENGTH = "MaxLength";
        public const string MIN = "Min";
        public const string MAX = "Max";
        public const string STEP = "Step";
        public const string EXCLUDE = "Exclude";

        public const string RANGESECTION = "RangeSection";
        public const string VALID_RECORD = "Valid_Record";

        // The attri is used to controll the visible for the prepend IN.
        public const string VALID_PREPEND_VALUE = "Valid_PrependValue";

        public const string REFER_SETTYPE_LIST = "RefeSetTypeList";
        // Set Node
        public const string MINNUM = "MinNum";

        /// <summary>
        /// MINNUM and MAXNUM belong to the set-node keys and carry strings different from MIN and
        /// MAX above, so the two pairs are not interchangeable.
        /// </summary>
        public const string MAXNUM = "MaxNum";
        public const string MOVEUP = "MoveUp";
        public const string MOVEDOWN = "MoveDown";

        /// <summary>
        /// Precheck keys come in four forms: add by type, add, delete, and delete of several at
        /// once, whose string is "DelMulPrecheck".
        /// </summary>
        public const string ADDPRECHECKTYPE = "AddPrecheckByType";
        public const string ADDPRECHECK = "AddPrecheck";
        public const string DELPRECHECK = "DelPrecheck";
        public const string DELPRECHECK_MUL = "DelMulPrecheck";

        public const string RECORDSET = "RecSet";
        public const string RECORD = "Record";

        public const string CONFIGURATION = "Configs";
        public const string Field = "Field";
    }
}
