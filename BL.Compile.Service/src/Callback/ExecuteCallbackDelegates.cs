using System;
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Compile.Service.Callback
{
    /// <summary>
    /// 下词用的Adaptor.
    /// 原本是BL.Compile.Definitions.CommonDefinition中定义Callback,然而Callback机制迫使它变成BL.Compile.Service中的internal类.
    /// </summary>
    internal delegate void ExecuteCallbackFunc(IBLDocument doc, Helper.FixupService msgSender);

    /// <summary>
    /// 下词用的Adaptor.
    /// </summary>
    /// <history date="Nov-16-2010">First version</history>
    internal delegate void ExecuteLogicList<Document>(Document doc, Interface.IFixupService msgSender, List<Delegate> logicList);
}
