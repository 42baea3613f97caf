/*
 * Delegate type that handles a BL document together with a Radio and Codeplug pair.
 */
using BL.Core.Interface;

using Pritatro.CommonCPS.Server.EntityModel;

using System.Collections.Generic;

namespace BL.Compile.Interface
{
    public delegate void PrepackHandler(IBLDocument doc, KeyValuePair<Radio, Codeplug> EMRadioOnServer);
}
