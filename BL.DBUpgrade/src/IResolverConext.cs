/*
 * Lookup context for resolvers: finds records by UUID or by name (several may match), creates top
 * records, and finds records referring to one.
 */
using System.Collections.Generic;

namespace BL.DBUpgrade
{
    public interface IResolverConext
    {
        IRecordAccessor Master { get; }

        IRecordAccessor FindRecordByUUID(string uuid);
        List<IRecordAccessor> FindRecordByName(string name);
        IRecordAccessor CreateTopRecord(string name);

        List<IRecordAccessor> FindRecordReferToUUID(string hostSetName, string hostFieldName, IRecordAccessor referToRecord);
    }
}
