using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Constructor.Service
{
    /// <summary>
    /// Define a structure cache in BL layer.
    /// </summary>
    [Serializable]
    public class SetStructureDic : Dictionary<string, DBNode>
    {
        /// <summary>
        /// Object for thread safe.
        /// </summary>
        private static object lockObj = new object();

        /// <summary>
        /// Initializes a new instance of the SetStructureDic class.
        /// </summary>
        public SetStructureDic()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SetStructureDic class.
        /// </summary>
        /// <param name="info">SerializationInfo.</param>
        /// <param name="context">StreamingContext.</param>
        protected SetStructureDic(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Get or set the recordset structure by setname.
        /// </summary>
        /// <param name="key">setName.</param>
        /// <param name="curPac">Pac.</param>
        /// <returns>DBNode.</returns>
        public DBNode this[string key, PACType curPac]
        {
            get
            {
                lock (lockObj)
                {
                    if (!this.ContainsKey(key))
                    {
                        DBNode retVal = StructureCache.GetStructureFromEmbeddedResource(curPac, key);
                        StructureCache.AppendCommonProperty(retVal);
                        this.Add(key, retVal);                        
                        return retVal;
                    }

                    DBNode node = null;
                    this.TryGetValue(key, out node);
                    return node;
                }
            }

            set
            {
                this[key] = value;
            }
        }
    }
}
