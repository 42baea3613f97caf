/*
 * Block parameter for composite blocks; it adds no data of its own.
 */
using BL.Compile.Data.Serialization;
using System;
using System.Xml.Serialization;

namespace BL.Compile.Data
{
    [System.Serializable]
    public class CPLCompositeBlock:CPLBlockParameter
    {
        public override bool AllowBlockNotExist
        {
            get
            {
                // Example: MinBlockNum 2 gives true, and MinBlockNum 0 gives false.
                return MinBlockNum != 0;
            }
        }
    }
}
