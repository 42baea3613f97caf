/*
 * Reference field contract: a ReferenceValue plus the container that it refers to.
 */
namespace BL.Compile.Interface
{
    public interface ICPRefField : ICPField
    {
        ReferenceValue RefValue { get; }
        ICPFieldContainer ReferredCPItem { get; set; }
    }

}
