/*
 * Contract that packs and unpacks one ICPField, with both methods returning nothing.
 */
namespace BL.Compile.Interface
{
    public interface ICPValueConverter
    {
        void Pack(ICPField cpField);
        void Unpack(ICPField cpField);
    }
}
