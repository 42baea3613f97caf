/*
 * Declares value-setter callbacks; the active form also receives the triggering node.
 */
namespace BL.Core.Interface
{
    public delegate void ConActiveValueSetter(INode self, INode trigger);
    public delegate void ConPassiveValueSetter(INode self);

}
