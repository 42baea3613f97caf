namespace BL.Compile.Core
{
    /// <summary>
    /// Implements a cyclic redundancy checking polynomial with property.
    /// </summary>
    public sealed class CrcPolynomial : ICrcPolynomial
    {
        /// <summary>
        /// Holds the value of the polynomial.
        /// </summary>
        private int value = 33;
        /// <summary>
        /// Holds the length of the polynomial.
        /// </summary>
        private int length = 17;
        /// <summary>
        /// Holds the description of the polynomial.
        /// </summary>
        private string description = "x^16 + x^12 + x^5 + 1";

        /// <summary>
        /// Initializes a new instance of the <see cref="CrcPolynomial"/> class.
        /// </summary>
        /// <param name="value">The value in form of integer.</param>
        /// <param name="length">The length of the polynomial.</param>
        /// <param name="description">The description of the polynomial</param>
        public CrcPolynomial(int value, int length, string description)
        {
            this.value = value;
            this.length = length;
            this.description = description;
        }

        #region ICrcPolynomial Members
        /// <summary>
        /// Gets the value of the polynomial as integer.
        /// </summary>
        public int Value
        {
            get { return value; }
        }

        /// <summary>
        /// Gets the length of the polynomial.
        /// </summary>
        public int Length
        {
            get { return length; }
        }

        /// <summary>
        /// Gets the description of the polynomial.
        /// </summary>
        public string Description
        {
            get { return description; }
        }
        #endregion
    }
}
