namespace BL.Core
{
    using BL.Core.Interface;
    using Pritatro.Common.CustomException;
    using Pritatro.Common.Utility;

    public interface IFieldHelper : IField
    {
        object GetFieldInternalValue();

        IField Make();
        
        bool IsCurValueIsDefaultValue { get; }

        bool IsTieredOutAndTieredOutDefaultValueSensitive();

        bool CheckDefaultValueHandlingIfTieredOut();

        void SetMVODefaultInternal(bool newValue);

        bool CallWeakTypeConsIfHas(ref bool ret);

        /// <summary>
        /// when override getValue, and the constraint manager is null,
        /// there some problem.
        /// So, provide this method to get constraint Manager directly.
        /// </summary>
        ConstraintManager ConManager { get; }

        bool CheckIfFieldValueInRange();

        bool IsTypeField { get; }

        /// <summary>
        /// For debug purpose, return the Left Limit level, Right Limit Level and Real value, separate with '#'
        /// </summary>
        string GetDebugValueData();

        bool CheckIfValueEqualDefaultValue();
    }
}
