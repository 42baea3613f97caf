/*
 * Hands out sequential ids per IshType, keyed by the type's Value alone. Two types with the same
 * Value therefore share one slot, and adding the second throws. Each tracked type gets a private
 * context with its start id and a next-id counter. GetNextId consumes an id and PeekNextId reads
 * without consuming. Both throw KeyNotFoundException for a type that was never added, while
 * GetStartId falls back to 0.
 */
namespace BL.Compile.Core.Ish
{
    using System;
    using System.Collections.Generic;
    
    public class IshTypeIdTracker
    {
        private Dictionary<int, IshTypeIdContext> tracker;

        public IshTypeIdTracker()
        {
            this.tracker = new Dictionary<int, IshTypeIdContext>();
        }

        /// <summary>
        /// The context constructor throws ArgumentOutOfRangeException for a null type or a negative
        /// startId before anything is added.
        /// </summary>
        public void Add(IshType ishType, int startId)
        {
            var context = new IshTypeIdContext(ishType, startId);
            this.tracker.Add(ishType.Value, context);
        }

        public bool Contains(IshType ishType)
        {
            if (ishType == null)
            {
                throw new ArgumentOutOfRangeException("ishType");
            }
            return this.tracker.ContainsKey(ishType.Value);
        }

        public bool Remove(IshType ishType)
        {
            if (ishType == null)
            {
                throw new ArgumentOutOfRangeException("ishType");
            }
            return this.tracker.Remove(ishType.Value);
        }

        public int GetStartId(IshType ishType)
        {
            if (ishType == null)
            {
                throw new ArgumentOutOfRangeException("ishType");
            }
            IshTypeIdContext ishTypeIdContext;
            if (this.tracker.ContainsKey(ishType.Value))
            {
                ishTypeIdContext = this.tracker[ishType.Value];
            }
            else
            {
                // An untracked type reports 0 through a throwaway context, and nothing is added to
                // the tracker.
                ishTypeIdContext = new IshTypeIdContext(ishType, 0);
            }
            return ishTypeIdContext.StartId;
        }

        public int GetNextId(IshType ishType)
        {
            if (ishType == null)
            {
                throw new ArgumentOutOfRangeException("ishType");
            }
            return this.tracker[ishType.Value].GetNextId();
        }

        public int PeekNextId(IshType ishType)
        {
            if (ishType == null) {
                throw new ArgumentOutOfRangeException("ishType");
            }
            return this.tracker[ishType.Value].PeekNextId();
        }

        public int PeekNextId(IshType ishType, int lookAhead)
        {
            if (ishType == null)
            {
                throw new ArgumentOutOfRangeException("ishType");
            }
            return this.tracker[ishType.Value].PeekNextId(lookAhead);
        }

        private class IshTypeIdContext
        {
            private IshType ishType;
            private int startId;
            private int nextId;

            public IshTypeIdContext(IshType ishType, int startId)
            {
                if (ishType == null)
                {
                    throw new ArgumentOutOfRangeException("ishType");
                }
                if (startId < 0)
                {
                    throw new ArgumentOutOfRangeException("startId");
                }
                this.ishType = ishType;
                this.startId = startId;
                this.nextId = startId;
            }

            public IshType IshType {
                get { return this.ishType; }
            }

            public int StartId {
                get { return this.startId; }
            }

            /// <summary>
            /// Post-increment: with start 10, successive calls return 10, 11 and 12.
            /// </summary>
            public int GetNextId()
            {
                return this.nextId++;
            }

            public int PeekNextId()
            {
                return this.nextId;
            }

            /// <summary>
            /// Counts from the start id, not the next id. With start 10 and two ids already taken,
            /// PeekNextId(1) is 11 while PeekNextId() is 12.
            /// </summary>
            public int PeekNextId(int lookahead)
            {
                if (lookahead < 0)
                {
                    throw new ArgumentOutOfRangeException("lookahead");
                }
                return (this.startId + lookahead);
            }
        }
    }
}
