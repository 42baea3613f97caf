/*
 * Contract marked as a WCF service contract that gives a value typed by the caller and a null
 * flag.
 */
using System.ServiceModel;

namespace BL.Compile.Interface
{
    [ServiceContract]
    public interface ICPFieldData
    {
        T GetFieldValue<T>();
        bool IsNull { get; }
    }
}
