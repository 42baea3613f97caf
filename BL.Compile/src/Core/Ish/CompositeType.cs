/*
 * Marks an IshType as composite; it adds no state or behaviour to the base type.
 */
namespace BL.Compile.Core.Ish
{
    public class CompositeType : IshType
    {
        public CompositeType(string name, int value, bool singleInstance) : base(name, value, singleInstance) {}
    }
}
