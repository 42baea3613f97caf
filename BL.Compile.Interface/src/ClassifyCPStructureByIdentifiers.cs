/*
 * Delegate type that takes an IRecord and an ICPFieldContainer and returns nothing.
 */
using BL.Core.Interface;

namespace BL.Compile.Interface
{
    public delegate void ClassifyCPStructureByIdentifiers(IRecord blRecord, ICPFieldContainer cpItem);
}
