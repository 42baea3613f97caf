using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Runtime.Serialization;

namespace BL.Core
{
    /// <summary>
    /// List of BLNode
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class BLNodeList : IEnumerable<BLNode>
    {
        /// <summary>
        /// Max size of _nodeList
        /// </summary>
        private const int ConstListSwich = 20;
        /// <summary>
        /// for search quickly, if not empty _nodeList will be empty list
        /// </summary>
        [DataMember]
        private List<BLNode> _nodeList;
        /// <summary>
        /// for search quickly, if not empty _nodeHashList will be null
        /// </summary>
        [DataMember]
        private HashSet<BLNode> _nodeHashList;

        /// <summary>
        /// If has nodes
        /// </summary>
        public bool HasNode
        {
            get
            {
                if ((_nodeList != null) && _nodeList.Any())
                {
                    return true;
                }
                if ((_nodeHashList != null) && _nodeHashList.Any())
                {
                    return true;
                }
                return false;

            }
        }

        /// <summary>
        /// Add node to NodeList
        /// </summary>
        /// <param name="dep"></param>
        public void AddNode(BLNode dep)
        {
            // for root node
            if (_nodeList == null)
            {
                _nodeList = new List<BLNode>();
                _nodeList.Add(dep);
                return;
            }
            // for recset
            if (_nodeHashList != null)
            {
                // Node List is big, use hash set
                if (!_nodeHashList.Contains(dep))
                {
                    _nodeHashList.Add(dep);
                }
                return;
            }
            // node list is small, use list
            else
            {
                if (_nodeList.Count >= ConstListSwich)
                {
                    _nodeHashList = new HashSet<BLNode>(_nodeList);
                    if (!_nodeHashList.Contains(dep))
                    {
                        _nodeHashList.Add(dep);
                        _nodeList.Clear();
                    }
                    return;
                }
                else
                {
                    if (!_nodeList.Contains(dep))
                    {
                        _nodeList.Add(dep);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Check if node already in node list
        /// </summary>
        /// <param name="dep"></param>
        /// <returns></returns>
        public bool Contain(BLNode dep)
        {
            bool ret = false;
            if (_nodeList != null)
            {
                ret = _nodeList.Contains(dep);
            }
            if (_nodeHashList != null)
            {
                ret = ret || _nodeHashList.Contains(dep);
            }
            return ret;
        }

        /// <summary>
        /// Clear node list
        /// </summary>
        public void Clear()
        {
            if (_nodeList != null)
            {
                _nodeList.Clear();
            }
            if (_nodeHashList != null)
            {
                _nodeHashList.Clear();
            }
        }

        /// <summary>
        /// Get enumerator
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IEnumerator<BLNode> GetEnumerator()
        {
            if (_nodeHashList != null)
            {
                return _nodeHashList.GetEnumerator();
            }
            else if (_nodeList != null)
            {
                return _nodeList.GetEnumerator();
            }
            else
            {
                return Enumerable.Empty<BLNode>().GetEnumerator();
            }
        }

        /// <summary>
        /// Get enumerator
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
