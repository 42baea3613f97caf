/*
 * Provides the shared IElementsFactory, which builds fields by type name and builds record sets.
 * Field prototypes are registered lazily on the first CreateField call, under a lock on the
 * prototype dictionary, and each call asks the matching prototype's Make for a new field and then
 * names it.
 */
using System.Collections.Generic;
using Pritatro.Common.Log;
using BL.Core.Interface;
using Pritatro.Common.CustomException;

namespace BL.Core.Service
{
    public static class ElementFactorySingleton
    {
        private static readonly IElementsFactory factory = new ElementsFactory();
        public static IElementsFactory Factory { get { return factory; } }

        private class ElementsFactory : IElementsFactory
        {
            IDictionary<string, IFieldHelper> fieldDic = new Dictionary<string, IFieldHelper>();


            public IField CreateField(string fieldType, string name)
            {
                lock (fieldDic)
                {
                    // The dictionary is filled inside the lock, so concurrent first calls register
                    // the defaults only once. A second fill would throw on the duplicate keys.
                    if (fieldDic.Count == 0)
                    {
                        AddDefaulFieldMaker();
                    }

                    if (fieldDic.ContainsKey(fieldType))
                    {
                        IField field = fieldDic[fieldType].Make();
                        field.Name = name;
                        return field;
                    }
                    // An unknown type name returns null rather than throwing. Lookup is
                    // case-sensitive, so "boolfield" yields null.
                    return null;
                }
            }

            public IRecSet CreateRecSet(string name, int minRec, int maxRec)
            {
                // Record sets are built directly, with no shared state and no lock.
                BLRecSet recset = new BLRecSet(name, minRec, maxRec);
                return recset;
            }

            private void AddDefaulFieldMaker()
            {
                fieldDic.Add("BoolField", new BLBoolField());
                fieldDic.Add("ListField", new BLListField());
                fieldDic.Add("StringField", new BLStringField());
                fieldDic.Add("IntegerField", new BLIntegerField());
                fieldDic.Add("DecimalField", new BLDecimalField());
                fieldDic.Add("ReferField", new BLRefField());
                fieldDic.Add("BinaryField", new BLBinaryField());
            }
        }
    }
}
