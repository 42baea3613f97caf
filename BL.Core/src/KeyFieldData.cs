/*
 * Collects the values of one key field across records into a distinct set and a duplicate list,
 * and runs key-field validation through a set's ConManager. Three strategies differ in scope. The
 * virtual-set variant walks everything under the top record set and matches sets by name. The
 * single-set variant reads only the given set's own non-deleted records. The multiple-set variant
 * keeps one pair of lists per set instance. ConstructKeyData must run before GetDupValueList or
 * GetDistValueList, which only return what the last build stored.
 */
namespace BL.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using BL.Core.Interface;

    /// <summary>
    /// KnownType lets a data-contract serializer carry the three subclasses through a member typed
    /// as this base class.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(KeyFieldDataMultipleSet))]
    [KnownType(typeof(KeyFieldDataSingleSet))]
    [KnownType(typeof(KeyFieldDataVirtualSet))]
    public abstract class KeyFieldData
    {
        /// <summary>
        /// Name of the field each subclass reads from every record with GetField to get that
        /// record's key.
        /// </summary>
        [DataMember]
        public string KeyFieldName = string.Empty;

        public KeyFieldData(string fieldName)
        {
            this.KeyFieldName = fieldName;
        }

        public abstract void ConstructKeyData(BLRecSet recSet);
        
        /// <summary>
        /// Holds one entry for each occurrence after a value's first. For example, keys A, B, A, A
        /// give [A, A] here and {A, B} from GetDistValueList.
        /// </summary>
        public abstract IList<object> GetDupValueList(IRecSet recSet);  

        public abstract HashSet<object> GetDistValueList(IRecSet recSet);

        public abstract void WillValidateCheck(BLRecSet recSet);
    }

    /// <summary>
    /// Builds one pair of lists covering every set, anywhere under the top record set, whose name
    /// equals the given set's name.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class KeyFieldDataVirtualSet : KeyFieldData
    {
        /// <summary>
        /// These fields carry no DataMember, so a data-contract serializer leaves them out and they
        /// stay null until ConstructKeyData runs again.
        /// </summary>
        List<object> dupKeyValueList;
        HashSet<object> distKeyValueList;

        public KeyFieldDataVirtualSet(string fieldName) : base(fieldName) { }

        public override void ConstructKeyData(BLRecSet recSet)
        {
            var topRecSet = recSet.TopRecSet;

            // The lists are created once, then cleared and refilled in place, so references
            // already handed out by the Get methods see each rebuild.
            if (this.dupKeyValueList == null)
            {
                this.dupKeyValueList = new List<object>();
            }
            this.dupKeyValueList.Clear();

            if (this.distKeyValueList == null)
            {
                this.distKeyValueList = new HashSet<object>();
            }
            this.distKeyValueList.Clear();

            // The walk starts at TopRecSet rather than recSet so that same-named sets in other
            // records are counted as well.
            using (var visitor = new KeyFieldVisitor(recSet.Name,
                                                     this.KeyFieldName,
                                                     this.distKeyValueList,
                                                     this.dupKeyValueList))
            {
                topRecSet.Accept(visitor);
            }
        }

        /// <summary>
        /// Returns null if ConstructKeyData has never run; the recSet argument is not used.
        /// </summary>
        public override IList<object> GetDupValueList(IRecSet recSet)
        {
            return this.dupKeyValueList;
        }

        public override HashSet<object> GetDistValueList(IRecSet recSet)
        {
            return this.distKeyValueList;
        }

        /// <summary>
        /// Checks the key field of every same-named record under the top set, always passing recSet
        /// rather than the record's own parent set.
        /// </summary>
        public override void WillValidateCheck(BLRecSet recSet)
        {
            var topRecSet = recSet.TopRecSet;

            using (var visitor = new KeyFieldValidateVisitor(recSet.Name,
                                                             this.KeyFieldName,
                                                             recSet))
            {
                topRecSet.Accept(visitor);
            }
        }

        /// <summary>
        /// Writes straight into the lists passed to its constructor, so the owning instance's
        /// fields are filled in place.
        /// </summary>
        class KeyFieldVisitor : Visitor
        {
            private IList<object> _dupKeyValueList;
            private HashSet<object> _distKeyValueList;

            private string _setName = string.Empty;
            private string _fieldName = string.Empty;

            public KeyFieldVisitor(string setName, string fieldName, HashSet<object> distKeyValueList, IList<object> dupKeyValueList)
            {
                this._setName = setName;
                this._fieldName = fieldName;
                this._dupKeyValueList = dupKeyValueList;
                this._distKeyValueList = distKeyValueList;
            }

            public override void VisitRecord(IRecord record)
            {
                var recSet = record.Parent as IRecSet;
                // Records are matched by the name of their parent set, not by the set instance.
                if (record.Parent.Name != this._setName)
                {
                    // 只检查相关Set的子记录。
                    return;
                }

                var val = this.GetKeyFieldValue(record);
                // The first occurrence of a value goes to the distinct set, and each later one is
                // appended to the duplicate list.
                if (!this._distKeyValueList.Contains(val))
                {
                    this._distKeyValueList.Add(val);
                }
                else
                {
                    this._dupKeyValueList.Add(val);
                }
            }

            /// <summary>
            /// String, integer and reference fields yield their Value. Any other field type, or no
            /// field of that name, yields string.Empty, so all such records share one key. Integers
            /// are boxed and compared by value, but 5 and "5" stay different keys.
            /// </summary>
            private object GetKeyFieldValue(IRecord record)
            {
                object value = string.Empty;
                var field = record.GetField(this._fieldName);
                if (field is IStrField)
                {
                    value = (field as IStrField).Value;
                }
                else if (field is IIntegerField)
                {
                    value = (field as IIntegerField).Value;
                }
                else if (field is IRefField)
                {
                    value = ((IRefField)field).Value;
                }
                return value;
            }
        }

        /// <summary>
        /// Keeps the set that started the check so every matched field is validated against that
        /// set's ConManager.
        /// </summary>
        class KeyFieldValidateVisitor : Visitor
        {
            private BLRecSet _recSet;
            private string _setName = string.Empty;
            private string _fieldName = string.Empty;

            public KeyFieldValidateVisitor(string setName, string fieldName, BLRecSet recSet)
            {
                this._setName = setName;
                this._fieldName = fieldName;
                this._recSet = recSet;
            }

            public override void VisitRecord(IRecord record)
            {
                var recSet = record.Parent as IRecSet;
                if (record.Parent.Name != this._setName)
                {
                    // 只检查相关Set的子记录。
                    return;
                }

                // If the field is not a BLNode, the as cast hands null to WillValidCheck.
                var field = record.GetField(this._fieldName) as BLNode;
                this._recSet.ConManager.WillValidCheck(field, this._recSet);
            }
        }
    }


    /// <summary>
    /// Works only on the records stored directly in the given set. Its lists are data members, so a
    /// data-contract serializer carries them along.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class KeyFieldDataSingleSet : KeyFieldData
    {
        [DataMember]
        List<object> dupKeyValueList;
        
        [DataMember]
        HashSet<object> distKeyValueList;

        public KeyFieldDataSingleSet(string fieldName) : base(fieldName) { }

        /// <summary>
        /// Resets the lists and delegates to the shared static routine.
        /// </summary>
        public override void ConstructKeyData(BLRecSet recSet)
        {
            ConstructKeyDataPerGlobal(recSet);
        }

        private void ConstructKeyDataPerGlobal(BLRecSet recSet)
        {
            if (this.dupKeyValueList == null)
            {
                this.dupKeyValueList = new List<object>();
            }
            this.dupKeyValueList.Clear();

            if (this.distKeyValueList == null)
            {
                this.distKeyValueList = new HashSet<object>();
            }
            this.distKeyValueList.Clear();

            ConstructKeyDataForInputRecords(recSet,
                                            this.KeyFieldName,
                                            this.dupKeyValueList,
                                            this.distKeyValueList);
        }

        public override IList<object> GetDupValueList(IRecSet recSet)
        {
            return this.dupKeyValueList;
        }

        public override HashSet<object> GetDistValueList(IRecSet recSet)
        {
            return this.distKeyValueList;
        }

        /// <summary>
        /// Validates the key field of every record in recArray against the set's ConManager.
        /// </summary>
        public override void WillValidateCheck(BLRecSet recSet)
        {
            foreach (var record in recSet.recArray)
            {
                var field = record.GetField(this.KeyFieldName) as BLNode;
                recSet.ConManager.WillValidCheck(field, recSet);
            }
        }

        /// <summary>
        /// Clears the lists it is given before filling them, so already-filled lists give the same
        /// result as empty ones.
        /// </summary>
        protected static void ConstructKeyDataForInputRecords(BLRecSet recSet, string keyField, IList<object> dupValueList, HashSet<object> distValueList)
        {
            // 初始化valueList数据
            dupValueList.Clear();
            distValueList.Clear();

            // 遍历子记录
            foreach (var record in recSet.recArray)
            {
                // Deleted records are left out of both lists. If one of two records keyed A is
                // deleted, the next build no longer lists A as a duplicate.
                if (!((BLRecord)record).IsDeleted)
                {
                    // 获取KeyField记录值
                    object keyValue = string.Empty;
                    var field = record.GetField(keyField);
                    if (field is IStrField)
                    {
                        keyValue = (field as IStrField).Value;
                    }
                    else if (field is IIntegerField)
                    {
                        keyValue = (field as IIntegerField).Value;
                    }
                    else if (field is IRefField)
                    {
                        keyValue = ((IRefField)field).Value;
                    }

                    // 获取记录List<>集合值
                    if (distValueList.Contains(keyValue))
                    {
                        dupValueList.Add(keyValue);
                    }
                    else
                    {
                        distValueList.Add(keyValue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps separate distinct and duplicate lists for each set instance, so same-named sets inside
    /// different records are checked apart from each other.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class KeyFieldDataMultipleSet : KeyFieldData
    {
        private IDictionary<IRecSet, IList<object>> setDupKeyValueList;
        private IDictionary<IRecSet, HashSet<object>> setDistKeyValueList;

        public KeyFieldDataMultipleSet(string fieldName) : base(fieldName) { }

        /// <summary>
        /// Only the entries for recSet are cleared; entries for other sets keep their last values.
        /// </summary>
        public override void ConstructKeyData(BLRecSet recSet)
        {
            if (this.setDistKeyValueList == null)
            {
                this.setDistKeyValueList = new Dictionary<IRecSet, HashSet<object>>();
            }
            if (this.setDupKeyValueList == null)
            {
                this.setDupKeyValueList = new Dictionary<IRecSet, IList<object>>();
            }
            if (this.setDistKeyValueList.Keys.Contains(recSet))
            {
                this.setDistKeyValueList[recSet].Clear();
            }
            if (this.setDupKeyValueList.Keys.Contains(recSet))
            {
                this.setDupKeyValueList[recSet].Clear();
            }
            // The walk starts at recSet itself, so only it and any same-named sets below it get
            // entries.
            using (var visitor = new KeyFieldVisitor(recSet.Name,
                                                     this.KeyFieldName,
                                                     this.setDistKeyValueList,
                                                     this.setDupKeyValueList))
            {
                recSet.Accept(visitor);
            }
        }

        public override void WillValidateCheck(BLRecSet recSet)
        {
            foreach (var record in recSet.recArray)
            {
                var field = record.GetField(this.KeyFieldName) as BLNode;
                recSet.ConManager.WillValidCheck(field, recSet);
            }
        }

        /// <summary>
        /// Returns null when no build has yet met a record of this set. After a rebuild that finds
        /// none, an earlier entry remains as an empty list.
        /// </summary>
        public override IList<object> GetDupValueList(IRecSet recSet)
        {
            if (this.setDupKeyValueList == null || (!this.setDupKeyValueList.Keys.Contains(recSet)))
            {
                return null;
            }
            return this.setDupKeyValueList[recSet];
        }

        public override HashSet<object> GetDistValueList(IRecSet recSet)
        {
            if (this.setDistKeyValueList == null || (!this.setDistKeyValueList.Keys.Contains(recSet)))
            {
                return null;
            }
            return this.setDistKeyValueList[recSet];
        }

        class KeyFieldVisitor : Visitor
        {
            private IDictionary<IRecSet, IList<object>> _setDupKeyValueList;
            private IDictionary<IRecSet, HashSet<object>> _setDistKeyValueList;

            private string _setName = string.Empty;
            private string _fieldName = string.Empty;

            public KeyFieldVisitor(string setName, string fieldName, IDictionary<IRecSet, HashSet<object>> setDistKeyValueList, IDictionary<IRecSet, IList<object>> setDupKeyValueList)
            {
                this._setName = setName;
                this._fieldName = fieldName;
                this._setDupKeyValueList = setDupKeyValueList;
                this._setDistKeyValueList = setDistKeyValueList;
            }

            public override void VisitRecord(IRecord record)
            {
                // Each record is filed under its own parent set, which becomes the dictionary key.
                var recSet = record.Parent as IRecSet;
                if (record.Parent.Name != this._setName)
                {
                    return;
                }

                // Entries are created only when a matching record is met, so a set without records
                // gets no entry on its first build.
                if (!this._setDistKeyValueList.Keys.Contains(recSet))
                {
                    this._setDistKeyValueList.Add(recSet, new HashSet<object>());
                }

                if (!this._setDupKeyValueList.Keys.Contains(recSet))
                {
                    this._setDupKeyValueList.Add(recSet, new List<object>());
                }

                var val = this.GetKeyFieldValue(record);
                if (!this._setDistKeyValueList[recSet].Contains(val))
                {
                    this._setDistKeyValueList[recSet].Add(val);
                }
                else
                {
                    this._setDupKeyValueList[recSet].Add(val);
                }
            }

            /// <summary>
            /// Same extraction as the virtual-set visitor: unhandled field types and missing fields
            /// map to string.Empty.
            /// </summary>
            private object GetKeyFieldValue(IRecord record)
            {
                object value = string.Empty;
                var field = record.GetField(this._fieldName);
                if (field is IStrField)
                {
                    value = (field as IStrField).Value;
                }
                else if (field is IIntegerField)
                {
                    value = (field as IIntegerField).Value;
                }
                else if (field is IRefField)
                {
                    value = ((IRefField)field).Value;
                }
                return value;
            }
        }
    }
}
