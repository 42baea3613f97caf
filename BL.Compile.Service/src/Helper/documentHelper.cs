/*
 * Document-structure helper whose BackDocumentStructure leaves the source as it is and whose
 * CompareDocumentStructure returns false for every target.
 */
using BL.Core.Interface;
using BL.Core.Service;
using BL.Compile.Definitions;
using BL.Compile.Service;
using BL.Compile.Interface;

namespace BL.Compile.Service.Helper
{
    class DocumentHelper
    {
        internal void BackDocumentStructure(IBLDocument source)
        {
        }

        internal bool CompareDocumentStructure(IBLDocument target)
        {
            return false;
        }
    }
}
