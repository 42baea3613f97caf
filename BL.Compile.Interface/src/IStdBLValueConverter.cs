/*
 * Generic converter contract that packs and unpacks a value for a field of type T.
 */
namespace BL.Compile.Interface
{
    public interface IStdBLValueConverter<T>
    {
        void Pack(T dlField, object value);
        void Unpack(T dlField, object cpValue);
    }
}
