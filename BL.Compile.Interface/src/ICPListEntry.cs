/*
 * List-entry contract: a field container and element that copies another entry's fields.
 */
namespace BL.Compile.Interface
{
    public interface ICPListEntry : ICPFieldContainer, ICPElement
    {
        void CopyFields(ICPListEntry entry);

    }
}
