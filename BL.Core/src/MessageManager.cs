/*
 * Gathers messages under one lock in two kinds. Concrete messages are keyed by node, one per node.
 * Volatile messages form a plain list in posting order. RetrieveMessage merges both into a new
 * list.
 */
namespace BL.Core
{
    using System;
    using System.Collections.Generic;
    using BL.Core.Interface;

    [Serializable]
    public class MessageManager
    {
        private Object myLock = new Object();
        private List<CPSMessage> VolatileMessageList = new List<CPSMessage>();
        private Dictionary<INode, CPSMessage> ConcreteMessageDictionary = new Dictionary<INode, CPSMessage>();

        internal void RegisterConcreteMessage(INode bLNode, CPSMessage msg)
        {
            lock (this.myLock)
            {
                // Registering again for the same node replaces its earlier message.
                this.ConcreteMessageDictionary[bLNode] = msg;
            }
        }

        internal void UnregisterConcreteMessage(INode bLNode)
        {
            lock (this.myLock)
            {
                if (this.ConcreteMessageDictionary.ContainsKey(bLNode))
                {
                    this.ConcreteMessageDictionary.Remove(bLNode);
                }
            }
        }

        /// <summary>
        /// The node argument is not stored; the message stays in the list until
        /// ClearVolatileMessage.
        /// </summary>
        internal void PostVolatileMessage(INode bLNode, CPSMessage msg)
        { 
            lock (this.myLock)
            {
                this.VolatileMessageList.Add(msg);
            }
        }

        internal void ClearVolatileMessage()
        {
            lock (this.myLock)
            {
                this.VolatileMessageList.Clear();
            }
        }

        /// <summary>
        /// Concrete messages of nodes not marked deleted come first, then all volatile messages.
        /// Every registered node must be a BLNode, or the cast throws.
        /// </summary>
        internal List<CPSMessage> RetrieveMessage()
        {
            lock (this.myLock)
            {
                List<CPSMessage> result = new List<CPSMessage>();

                foreach (var bNode in this.ConcreteMessageDictionary.Keys)
                {
                    if (!((BLNode)bNode).IsDeleted)
                    {
                        result.Add(this.ConcreteMessageDictionary[bNode]);
                    }

                }
                result.AddRange(this.VolatileMessageList);
                return result;
            }
        }
    }
}
