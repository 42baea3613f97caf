/*
 * Tracks the nesting of running constraint methods on one thread as a stack of entries, each
 * holding the node checked, the property name and the method. Push records the thread on the first
 * entry and rejects pushes from any other thread while entries remain; it also rejects nesting
 * unless a push with one of a few listed property names has happened since the stack was last
 * empty. The getters expose the top entry only to the recorded thread, and Pop clears the nesting
 * allowance once the stack empties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BL.Utility;
using BL.Core.Interface;
using Pritatro.Common.CustomException;
using RFResourceRepository;

namespace BL.Core
{
    /// <summary>
    /// One stack entry; bAccessMVODefault starts false and is changed through
    /// FlagForAccessMVODefaultField.
    /// </summary>
    [DataContract(IsReference = true)]
    internal class LastConsData
    {
        [DataMember]
        internal ConsMethodInfo LastConsMethodInfo;
        [DataMember]
        internal BLNode checkNode;
        [DataMember]
        internal bool bAccessMVODefault;
        [DataMember]
        internal string LastConsMethodInfoCheckProperty = string.Empty;
    }

    [Serializable]
    [DataContract(IsReference = true)]
    internal class LastConsManager
    {
        [DataMember]
        internal Stack<LastConsData> stack = new Stack<LastConsData>();
        [DataMember]
        private int _consThread = -1;
        [DataMember]
        private object lockStack = new object();
        /// <summary>
        /// Once set by a listed property it stays true for every deeper push until Pop empties the
        /// stack.
        /// </summary>
        internal bool AllowMultipileCons;

        internal void Push(BLNode checkNode, string consProperty, ConsMethodInfo conMethod)
        {
            lock (lockStack)
            {
                // An empty stack adopts the caller's thread, so another thread can start once the
                // previous run has fully unwound.
                if (stack.Count == 0)
                {
                    _consThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
                }
                else
                {
                    if (_consThread != System.Threading.Thread.CurrentThread.ManagedThreadId)
                    {
                        throw new CommonException(CommonErrorCode.ErrorInLogic, "2 thread running constraints together");
                    }
                }

                // The flag is set before the nesting check, so a push with one of these names is
                // itself allowed to nest.
                if (consProperty == "NewTopSetExtesion" || consProperty == "NewFixupTopRecordExtension" 
                    || consProperty == "NewFixupTopSetExtension" || consProperty == "RefeSetTypeList" || consProperty == "ActiveValueSetter")
                {
                    AllowMultipileCons = true;
                }

                if (!AllowMultipileCons)
                {
                    if (stack.Count > 0)
                    {
                        throw new CommonException(CommonErrorCode.ErrorInLogic, "Cons call cons");
                    }
                }

                LastConsData item = new LastConsData();
                item.checkNode = checkNode;
                item.LastConsMethodInfoCheckProperty = consProperty;
                item.LastConsMethodInfo = conMethod;
                item.bAccessMVODefault = false;
                stack.Push(item); 
            }
        }

        /// <summary>
        /// Popping an empty stack throws InvalidOperationException from Stack, so each Push needs
        /// exactly one matching Pop.
        /// </summary>
        internal void Pop()
        {
            lock (lockStack)
            {
                stack.Pop();
            }
            if (stack.Count == 0)
            {
                AllowMultipileCons = false;
            }
        }

        /// <summary>
        /// Null when nothing is running or when a thread other than the recorded one asks.
        /// </summary>
        internal BLNode LastCheckNode
        {
            get
            {
                lock (lockStack)
                {
                    LastConsData res = Peek();
                    if (res != null)
                    {
                        if (_consThread != System.Threading.Thread.CurrentThread.ManagedThreadId)
                        {
                            return null;
                        }
                        return res.checkNode;
                    }
                }
                return null;
            }
        }

        internal ConsMethodInfo LastConsMethodInfo
        {
            get
            {
                lock (lockStack)
                {
                    LastConsData last = Peek();
                    if (last != null)
                    {
                        if (_consThread != System.Threading.Thread.CurrentThread.ManagedThreadId)
                        {
                            return null;
                        }
                        return last.LastConsMethodInfo;
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads or writes the flag on the top entry without the thread check the other properties
        /// make; with no entry it throws.
        /// </summary>
        internal bool FlagForAccessMVODefaultField
        {
            get
            {
                LastConsData last = this.Peek();
                if (last == null)
                {
                    throw new CommonException(CommonErrorCode.ErrorInLogic, "document Error that no last Cons data");
                }
                return last.bAccessMVODefault;
            }
            set
            {
                LastConsData last = Peek();
                if (last == null)
                {
                    throw new CommonException(CommonErrorCode.ErrorInLogic, "document Error that no last Cons data");
                }
                last.bAccessMVODefault = value;
            }
        }

        /// <summary>
        /// Returns string.Empty when nothing is running but null for a thread other than the
        /// recorded one, unlike the other getters, which return null in both cases.
        /// </summary>
        internal string LastConsMethodInfoCheckProperty
        {
            get
            {
                lock (lockStack)
                {
                    LastConsData last = Peek();
                    if (last != null)
                    {
                        if (_consThread != System.Threading.Thread.CurrentThread.ManagedThreadId)
                        {
                            return null;
                        }
                        return last.LastConsMethodInfoCheckProperty;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Null on an empty stack; each caller decides whether that is an error.
        /// </summary>
        private LastConsData Peek()
        {
            lock (lockStack)
            {
                if (stack.Count == 0)
                {
                    return null;
                }
                LastConsData last = stack.Peek();
                return last;
            }
        }
    }
}
