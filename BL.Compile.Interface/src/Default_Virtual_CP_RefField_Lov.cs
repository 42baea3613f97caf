/*
 * Exposes one mutable static pair of the dummy-choice name and its index, -2, taken from
 * CompileUtility.
 */
using System;
using System.Collections.Generic;

namespace BL.Compile.Interface
{
    [Serializable]
    public static class Default_Virtual_CP_RefField_Lov
    {
        public static KeyValuePair<string, int?> __ID_DUMMY_CHOICE__ =
            new KeyValuePair<string, int?>(CompileUtility.Default_Virtual_CP_DUMMY_CHOICE, CompileUtility.Default_Virtual_CP_DUMMY_CHOICE_INDEX);
    }
}
