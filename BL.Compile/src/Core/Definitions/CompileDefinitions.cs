/*
 * Defines DEFAULT_INDEX (-1). AbstractCPRepeatableItem starts its index at this value, and a field
 * container whose index is still -1 counts as the default container.
 */
using System.Xml.Serialization;
using BL.Compile.Core.Definitions;
using BL.Core.Interface;
using BL.Compile.Interface.CPVisitor;
using BL.Compile.Interface;
using BL.Utility;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using ProductFamily = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily;

namespace BL.Compile.Core.Definitions
{
    public class CompileDefinitions
	{        
        
        public const int DEFAULT_INDEX = -1;
    }
}
