/*
 * Lets compile code assign a field's value and check whether the field was initialized.
 */
namespace BL.Compile.Definitions.Interface
{
    public interface ICPField_Internal
    {
        bool IsInited { get; }

        void AssignValue(object value);

        void Pack();
        void Unpack();
    }
}
