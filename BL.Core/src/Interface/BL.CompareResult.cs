/*
 * Data contracts for comparison output: CompareResult ties a node to dictionaries of its old and
 * new comparable property values, and FieldProperty holds one field's name, selection flag, old
 * and new values and a difference flag. IsReference on both contracts makes a shared instance
 * serialize once and come back as one object. FindChangeVisitor fills only Node, OldValues and
 * NewValues.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace BL.Core.Interface
{
    // 属性的值和属性被设置的值
    [DataContract(IsReference = true)]
    public class CompareResult
    {
        [DataMember]
        public INode Node;

        [DataMember]
        public IDictionary<string, object> OldValues;

        [DataMember]
        public IDictionary<string, object> NewValues;

        [DataMember]
        public IDictionary<string, bool> SelValues;  // For NodeIsSelected

        [DataMember]
        public IList<FieldProperty> LstFieldProp;

    }

    // 单个字段的属性
    [DataContract(IsReference = true)]
    public class FieldProperty
    {
        [DataMember]
        public string Name
        { get; set; }

        [DataMember]
        public bool IsSelected
        { get; set; }

        [DataMember]
        public object OldValue
        { get; set; }

        [DataMember]
        public object NewValue
        { get; set; }

        [DataMember]
        public bool IsDifferent
        { get; set; }

    }
}
