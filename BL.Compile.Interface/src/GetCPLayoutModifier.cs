/*
 * Delegate type that returns CPLayoutModifierDescriptor lists for one ICPRecord read against an
 * IBLDocument.
 */
using BL.Core.Interface;

using System.Collections.Generic;

namespace BL.Compile.Interface
{
    public delegate List<CPLayoutModifierDescriptor> GetCPLayoutModifier(ICPRecord record, IBLDocument blDoc);

}
