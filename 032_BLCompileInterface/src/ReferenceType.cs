using System;

namespace BL.Compile.Interface
{
    public enum ReferenceType
    {
        Undefined,
        Synchronize,
        BLRef2CPRef,
        BLInt2CPRef,
        BLRef2CPInt,
        Index,
    }
}
