/*
 * Declares a Visitor with only an empty constructor and no overrides, so it behaves exactly like
 * the base Visitor.
 */
namespace BL.Compile.Core.BLVisitor
{
    using BL.Compile.Core.Ish.Fields;
    using BL.Compile.Definitions;
    using BL.Compile.Interface;
    using BL.Core.Interface;

    class ResolveBLFeatureClassifyVisitor : Visitor
    {
        public ResolveBLFeatureClassifyVisitor()
        {            
        }        
    }
}
