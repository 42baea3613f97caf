/*
 * Abstract base for CP handlers that holds a PackUnpackContext, a LogHelper and the current
 * CPLayout_Standard. Setting Context copies the context's isBigEndian and validateChecksum into
 * IsBigEndian and ValidateChecksum. The flags therefore reflect the context only as of the last
 * assignment; setting either flag directly overrides it until Context is set again.
 */
using BL.Compile.Core.Utility;
using BL.Compile.Interface;
using BL.Compile.Interface.DataContract;

namespace BL.Compile.Core.CPHandler
{
    internal abstract class CPHandlerBase: ICPHandler
    {
        private PackUnpackContext _context;
        LogHelper _logHelper = null;
        public LogHelper logHelper
        {
            get { return _logHelper; }
            set
            {
                _logHelper = value;
            }
        }
        /// <summary>
        ///    PackCPValueVisitor controller
        /// </summary>
        public PackUnpackContext Context
        {
            get { return _context; }
            // The context is read right after it is stored, so assigning null throws a
            // NullReferenceException.
            set { _context = value;
            IsBigEndian = _context.isBigEndian;
            ValidateChecksum = _context.validateChecksum;
            }
        }

        /// <summary>
        ///    Current Processing CPLayout_Standard
        /// </summary>
        public CPLayout_Standard Standard { get; set; }

        /// <summary>
        ///    should we enable checksum calculation/validation
        /// </summary>
        private bool validateChecksum;
        public bool ValidateChecksum
        {
            get { return validateChecksum; }
            set { validateChecksum = value; }
        }

        /// <summary>
        ///    should we use bigEndian
        /// </summary>
        private bool isBigEndian;
        public bool IsBigEndian
        {
            get { return isBigEndian; }
            set { isBigEndian = value; }
        }

        /// <summary>
        ///    Dummy constructor (dummy)
        /// </summary>
        protected CPHandlerBase()
        {
        }

    }
}
