/*
 * Abstract reader base that adds the ICPReader members to CPHandlerBase. Every read step, from the
 * CP header through each block to the CP tailer, throws NotImplementedException.
 */
using BL.Compile.Interface;

namespace BL.Compile.Core.CPHandler
{
    abstract internal class ISHCPReaderBase : CPHandlerBase, ICPReader
    {
        #region ICPReader Members

        /// <summary>
        /// These methods are not virtual, so a subclass can replace them only by re-implementing
        /// ICPReader or hiding them with new.
        /// </summary>
        public void ReadCPHeader()
        {
            throw new System.NotImplementedException();
        }

        public void ReadBlockHeader()
        {
            throw new System.NotImplementedException();
        }

        public void BeginReadBlockBody()
        {
            throw new System.NotImplementedException();
        }

        public void ReadBlockBodyField()
        {
            throw new System.NotImplementedException();
        }

        public void EndReadBlockBody()
        {
            throw new System.NotImplementedException();
        }

        public void ReadBlockTailer()
        {
            throw new System.NotImplementedException();
        }

        public void ReadCPTailer()
        {
            throw new System.NotImplementedException();
        }

        #endregion
    }
}
