/*
 * Contract for a record that is a field container, an element and XML-serializable. Besides its
 * fields, it holds ICPListEntry items and a default entry, with methods to append, copy and remove
 * them. It also links to a mapped base-set record and a sync-reference record, and it exposes
 * identifier and key fields and its mapped BL record index.
 */
using BL.Compile.Interface.DataContract;
using BL.Core.Interface;

using Pritatro.CommonCPS.Server.CommonDBConstants;

using System.Collections.Generic;
using System.Xml.Serialization;

namespace BL.Compile.Interface
{
    public interface ICPRecord : ICPFieldContainer, IXmlSerializable, ICPElement
    {
        ICPListEntry DefaultListEntry { get;}
        IRecord MappedBaseSetRecord { get; set; }
        ICPRecord SyncRefCPRecord { get; set; }
        bool IdentifierFieldExists { get; }
        ICPField IdentifierField { get; set; }
        ICPField KeyField { get; }
        int MappedBLRecordIndex { get; }
        List<ICPListEntry> CPListEntries { get; }
        List<ICPListEntry> AppendDefaultListEntries(int num);
        ICPListEntry AppendOneDefaultListEntry();
        ICPListEntry AppendOneDefaultListEntry(ICPListEntry entry);
        void CopyFields(ICPRecord rec);
        ICPRecord CopyOf(ICPRecord rec);
        void RemoveAllEntries();
        void DelListEntry(int index);
    }

}
