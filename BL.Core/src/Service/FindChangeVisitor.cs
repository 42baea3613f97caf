/*
 * Compares a document's current node properties with a DocumentBackUpResult and appends a
 * CompareResult for each changed node to a list supplied by the caller. SameOperation runs for
 * each visited node and skips the names in IgnoreNodes. FindChanged picks the baseline values,
 * narrows both dictionaries to the configured properties when a property map was given, and tests
 * each value with IsValueEqual. The document itself is only read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;
using Pritatro.Common.Log;
using Pritatro.Common.CustomException;

namespace BL.Core.Service
{
    // 找出有变化的节点
    public class FindChangeVisitor : SameOperationVisitor
    {
        private IDictionary<string, List<string>> comparePropInfo;
        private IList<CompareResult> compareResults = null;
        private DocumentBackUpResult backUpData = null;
        private List<string> IgnoreNodes = new List<string>() { 
            "DeviceInfo"
        };


        public FindChangeVisitor(DocumentBackUpResult backUpResult, IList<CompareResult> compareResult, IDictionary<string, List<string>> comparePropInfo = null)
            : base()
        {
            this.backUpData = backUpResult;
            this.comparePropInfo = comparePropInfo;
            this.compareResults = compareResult;
        }

        protected override void SameOperation(INode node)
        {
            // 忽略列表中的节点不需要处理
            if (IgnoreNodes.Contains(node.Name)) return;
            FindChanged(node);
        }

        // 这里只需要进行比对，不需要修改文档
        private void FindChanged(INode node)
        {
            // A node continues only if it was backed up, or if a property map was supplied and the
            // node is a record set.
            if (!backUpData.ContainsKey(node) && !((this.comparePropInfo != null) && (node is IRecSet))) return;

            // 是否是RadioSpecific：wimvo,collection
            if (node.IsRadioSpecific && !node.Document.IsCurConfiguationWiMVO)
            {
                return;
            }

            // 找比较属性
            IDictionary<string, Object> oldValues = null;
            if (backUpData.ContainsKey(node))
            {
                oldValues = backUpData.GetNodeBackUpItem(node).NodeProps;
            }
            else if ((this.comparePropInfo != null) && (node is IRecSet))
            {
                oldValues = new Dictionary<string, object>();
                // A record set absent from the backup gets an old TotalNum of 0. For example, if
                // its current TotalNum is 3, it is reported as changed, provided the map lists
                // TotalNum. If the map does not list it, both filtered dictionaries end up empty
                // and nothing is reported.
                oldValues["TotalNum"] = 0;  //录入前的旧记录数，默认为0
            }
            else
            {
                return;
            }
            var newValues = ((INodePath)node).ComparablePropertyInfo();   // 文档对应属性值

            if (comparePropInfo != null)
            {
                GetComparePropInfo(node, ref oldValues, ref newValues);  //根据需要获取属性信息
            }
            var isChanged = false;
            // 是否有变化
            foreach (var item in newValues)
            {
                if (!IsValueEqual(item.Value, oldValues[item.Key]))
                {
                    isChanged = true;
                    break;
                }
            }
            // 有变化
            if (isChanged)
            {
                // OldValues references the backup's own dictionary, or its filtered copy in
                // compile mode, and is not a fresh snapshot.
                CompareResult result = new CompareResult()
                {
                    Node = node,
                    NewValues = newValues,
                    OldValues = oldValues
                };
                compareResults.Add(result);
            }
        }

        internal static Boolean IsValueEqual(Object val1, Object val2)
        {
            // A null and a value whose ToString is empty count as equal. For example, null and ""
            // are equal, while null and "x" are not.
            if ((val1 == null) && (val2 == null))
            {
                return true;
            }
            else if (val1 == null)
            {
                if (String.IsNullOrEmpty(val2.ToString()))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (val2 == null)
            {
                if (String.IsNullOrEmpty(val1.ToString()))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            Boolean isEqual = true;
            // != on object operands compares references, so the typed branches below run only when
            // the values are neither the same object nor Equals-equal. For example, a boxed int 1
            // and a boxed long 1 fall to the last branch and count as different.
            if ((val1 != val2) && (!val1.Equals(val2)))
            {
                if ((val1 is double) && (val2 is double))
                {
                    isEqual = ((double)val1).IsEquals((double)val2);
                }
                else if ((val1 is BinaryData) && (val2 is BinaryData))
                {
                    isEqual = ((BinaryData)val1).CompareTo((BinaryData)val2) == 0;
                }
                else if (val1 is Array && val2 is Array)
                {
                    var arr1 = val1 as Array;
                    var arr2 = val2 as Array;
                    if (arr1.Length != arr2.Length)
                    {
                        isEqual = false;
                    }
                    else
                    {
                        // Arrays are compared element by element through this same method, so two
                        // distinct int[] {1, 2} arrays are equal even though Array.Equals compares
                        // references.
                        for (var i = 0; i < arr1.Length; ++i)
                        {
                            if (!IsValueEqual(arr1.GetValue(i), arr2.GetValue(i)))
                            {
                                isEqual = false;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    isEqual = false;
                }
            }
            return isEqual;
        }

        /// <summary>
        /// 获取比较属性
        /// </summary>
        /// <param name="node">当前节点</param>
        /// <param name="oldValues">旧值属性字典</param>
        /// <param name="newValues">新值属性字典</param>
        private void GetComparePropInfo(INode node, ref IDictionary<string, Object> oldValues, ref IDictionary<string, Object> newValues)
        {
            Dictionary<string, Object> oldValueDictionary = new Dictionary<string, object>();
            Dictionary<string, Object> newValueDictionary = new Dictionary<string, object>();
            List<string> lstPropName = null;
            bool bFind = false;

            // Each key must be a type name that Type.GetType can resolve. The first type in
            // enumeration order that is assignable from the node's type supplies the property
            // list.
            foreach (string typeName in comparePropInfo.Keys)
            {
                Type type = Type.GetType(typeName);
                if (type.IsAssignableFrom(node.GetType()))
                {
                    lstPropName = comparePropInfo[typeName];
                    bFind = true;
                    break;
                }
            }

            // Node types not covered by the map compare only their "Value" property.
            if (!bFind)
            {
                lstPropName = new List<string>();
                lstPropName.Add("Value");
            }


            foreach (string propName in lstPropName)
            {
                // A property is kept only if it is in the old values, and the new values must then
                // hold it too, or the indexer throws.
                if (oldValues.Keys.Contains(propName))
                {
                    oldValueDictionary.Add(propName, oldValues[propName]);
                    newValueDictionary.Add(propName, newValues[propName]);
                }
            }

            // Through ref, the caller's dictionaries are replaced by the filtered copies.
            oldValues = oldValueDictionary;
            newValues = newValueDictionary;
        }

    }
}
