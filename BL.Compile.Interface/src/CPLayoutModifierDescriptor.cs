/*
 * Pairs a property name with an untyped value.
 */
namespace BL.Compile.Interface
{
    public class CPLayoutModifierDescriptor
    {
        public string PropertyName { get; set; }
        public object Value { get; set; }
    }
}
