/*
 * Hands out one KeyFieldSetManager per set name, creating it on first request. The lock makes
 * concurrent callers asking for the same name receive the same instance.
 */
namespace BL.Core
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(IsReference=true)]
    public class KeyFieldDocManager
    {
        [DataMember] 
        private IDictionary<string, KeyFieldSetManager> docSetKeyManagers = new Dictionary<string, KeyFieldSetManager>();

        [DataMember] 
        private Object lockObject = new object();

        internal KeyFieldSetManager GetKeyManagerOfSet(string setName)
        {
            lock (lockObject)
            {
                if (this.docSetKeyManagers.Keys.Contains(setName))
                {
                    return this.docSetKeyManagers[setName];
                }

                KeyFieldSetManager manager = new KeyFieldSetManager();
                this.docSetKeyManagers.Add(setName, manager);
                return manager;
            }
        }
    }
}
