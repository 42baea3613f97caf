namespace BL.Compile.Core
{
    /// <summary>
    /// Defines a interface which can represent a cyclic redundancy checking polynomial.
    /// </summary>
    public interface ICrcPolynomial
    {
        /// <summary>
        /// Gets the value of the polynomial as integer.
        /// </summary>
        int Value { get; }

        /// <summary>
        /// Gets the length of the polynomial.
        /// </summary>
        int Length { get; }

        /// <summary>
        /// Gets the description of the polynomial.
        /// </summary>
        string Description { get; }
    }
}
