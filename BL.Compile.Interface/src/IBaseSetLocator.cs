/*
 * Contract that locates the list of base-set IRecord items for a given IField.
 */
using System.Collections.Generic;

using BL.Core.Interface;

namespace BL.Compile.Interface
{
    public interface IBaseSetLocator
    {
        List<IRecord> LocateBaseSetRecords(IField blField);
    }
}
