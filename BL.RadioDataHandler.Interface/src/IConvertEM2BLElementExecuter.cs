using System;
using System.Collections.Generic;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.RadioDataHandler.Interface
{
    /// <summary>
    /// Interface for converting element and list element between EM domain and BL domain
    /// </summary>
    public interface IConvertEM2BLElementExecuter
    {
        /// <summary>
        /// Convert the EM value to BL values.
        /// </summary>
        /// <param name="emValue"></param>
        /// <param name="blNode">Can be null in case user only wants the converted results(such as select mutil fields into dictionary).</param>
        /// <param name="entityInstance"></param>
        /// <returns></returns>
        Dictionary<string, object> ConvertFromEM2BL(object emValue, List<INode> blNode, object entityInstance);

        /// <summary>
        /// Get BL node(s) under the child position of BL record, and convert them into Item'Value object.
        /// </summary>
        /// <param name="blNode"></param>
        /// <returns></returns>
        object ConvertFromBL2EM(List<INode> blNode);
    }
}
