namespace BL.Compile.Core.Ish.Exceptions
{
    using System;

    /// <summary>
    /// Thrown when packing a CP document into partition images, or unpacking them, fails.
    /// </summary>
    [Serializable]
    public class PackUnpackException : Exception
    {
        public PackUnpackException(string message)
            : base(message)
        {
        }

        public PackUnpackException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
