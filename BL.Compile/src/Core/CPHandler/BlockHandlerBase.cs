using System;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.Utility;
using BL.Compile.Interface;
using BL.Compile.Interface.DataContract;

namespace BL.Compile.Core.CPHandler
{
    abstract internal class BlockHandlerBase: IBlockHandler
    {
        /// <summary>
        /// log helper- recording IshItemSize and CRC in CP packing
        /// </summary>
        protected LogHelper _logHelper;

        /// <summary>
        /// should we enable checksum calculation/validation
        /// </summary>   
        protected bool _validateChecksum;

        /// <summary>
        /// should we use bigEndian
        /// </summary>        
        protected bool _isBigEndian;

        /// <summary>
        /// Gets or sets the logHelper.
        /// </summary>
        /// <value>The log helper.</value>
        public LogHelper logHelper { 
          get {
            return _logHelper;
          }
          set {
            _logHelper = value;
          }
        }

        /// <summary>
        ///    Current Processing CPLayout_Standard
        /// </summary>
        protected CPLayout_Standard _standard;
        public CPLayout_Standard Standard
        {
            get { return _standard; }
            private set { _standard = value; }
        }

        protected PackUnpackContext _context;

        /// <summary>
        ///    PackCPValueVisitor controller
        /// </summary>
        public PackUnpackContext Context
        {
            get { return _context; }
            set {
                _context = value;
                IsBigEndian = _context.isBigEndian;
                ValidateChecksum = _context.validateChecksum;
            }
        }

        /// <summary>
        ///    should we enable checksum calculation/validation
        /// </summary>
        public bool ValidateChecksum
        {
            get { return _validateChecksum; }
            set { _validateChecksum = value; }
        }

        /// <summary>
        ///    should we use bigEndian
        /// </summary>
        public bool IsBigEndian
        {
            get { return _isBigEndian; }
            set { _isBigEndian = value; }
        }


        internal BlockHandlerBase(PackUnpackContext context)
        {
            this.Context = context;
        }


        public virtual void ReadBlockHeader()
        {
            throw new NotImplementedException();
        }

        public virtual void WriteBlockHeader()
        {
            throw new NotImplementedException();
        }




        public virtual void ReadBlockTailer()
        {
            throw new NotImplementedException();
        }

        public virtual void WriteBlockTailer()
        {
            throw new NotImplementedException();
        }

    }
}
