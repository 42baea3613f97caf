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
        // the names the compiler sets them under: a BL reference kept in the CP as an item name, as an index
        // (int), as an index reference, and a record that a synchronising reference points at
        BLReference = BLRef2CPRef,
        CPReference = BLRef2CPInt,
        BLIndexReference = Index,
        BeSyncRefed = Synchronize,
    }
}
