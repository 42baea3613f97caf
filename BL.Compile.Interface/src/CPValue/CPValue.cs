/*
 * Exposes two distinct shared marker objects, NotExist and NullValue, each a plain object created
 * once.
 */
namespace BL.Compile.Interface.CPValue
{
    public class CPValue
    {
        static object notExist = new object();
        public static object NotExist { get { return notExist; } }

        static object nullValue = new object();
        public static object NullValue { get { return nullValue; } }

    }
}
