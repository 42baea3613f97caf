using System.Collections.Generic;
using BL.Compile.Data;
using BL.Compile.Service;

namespace Client.Commands.CompileTest
{
    // The rest of CmdCheckCPLayout: the field list check is the layout manager's.
    public partial class CmdCheckCPLayout
    {
        /// <summary>
        /// The bits that the fields take (their last bit), after checking that no two overlap and that each
        /// field's size fits its type; throws where one does not.
        /// </summary>
        private static int CheckFieldList(List<CPLField> fieldList)
        {
            return CPLayoutManager.CheckFieldList(fieldList);
        }
    }
}
