/*
 * Numeric field base that adds constraint hooks for min, max, step and range sections, plus a flag
 * marking a custom range.
 */
namespace BL.Core.Interface
{
    public interface INumericField : IField
    {
        ConsMethodInfo ConMinValConstraint { get; }
        ConsMethodInfo ConMaxValConstraint { get; }
        ConsMethodInfo ConStepConstraint { get; }
        ConsMethodInfo ConRangeSectionConstraint { get; }

        bool IsCustomRange
        {
            get;
            set;
        }
    }
}
