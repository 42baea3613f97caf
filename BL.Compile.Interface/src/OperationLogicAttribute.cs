/*
 * Repeatable attribute tying an operation logic class or method to an operation step, a document
 * kind, a product family, a version and a sort order. Identifier is the step name,
 * IsTheRightDocument matches the BL or CP document interface type against the flag, and
 * RequireAttachReferSet checks a step name against a fixed list. The parameterless form keeps the
 * CompileValidator step, BL documents, order 0, an empty version and the VL family.
 */
using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Linq;
using BL.Core.Interface;

namespace BL.Compile.Interface
{
    /// <summary>
    /// in BL layer, some operation like packing, unpacking, etc are performed in some operation logic, this attribute indicate what step of operator these logic will do.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class OperationLogicAttribute : VersioningAttribute
    {
        private OperationLogicType _opeartionType = OperationLogicType.CompileValidator;
        private bool _isForBLDocument = true;
        private int _order;

        public OperationLogicAttribute()
            : base("", ProductFamily.VL) { }

        public OperationLogicAttribute(OperationLogicType type, bool isForBLDocument, ProductFamily proF, string ver, int order = 0)
            : base(ver, proF)
        {
            _order = order;
            _opeartionType = type;
            _isForBLDocument = isForBLDocument;
        }

        /// <summary>
        /// Enum names as text, so RequireAttachReferSet compares its string by ordinal,
        /// case-sensitive equality.
        /// </summary>
        private static string[] requiredReferSetType = 
        {
            OperationLogicType.BLOperationLogic_AfterSpellCheck.ToString(), OperationLogicType.BLOperationLogic_Packing.ToString(), 
            OperationLogicType.BLOperationLogic_Unpacking.ToString(), OperationLogicType.BLOperationLogic_BeforeUnpacking.ToString()
        };

        public static bool RequireAttachReferSet(string name)
        {
            return requiredReferSetType.Contains(name);
        }

        public bool IsTheRightDocument(Type DOCType)
        {
            // Exact type match: a concrete document class or a derived interface returns false.
            if (_isForBLDocument && DOCType == typeof(IBLDocument))
            {
                return true;
            }
            if (!_isForBLDocument && DOCType == typeof(ICPDocument))
            {
                return true;
            }
            return false;
        }

        public override string Identifier
        {
            get { return _opeartionType.ToString(); }
        }

        public int Order
        {
            get { return _order; }
        }
    }
}
