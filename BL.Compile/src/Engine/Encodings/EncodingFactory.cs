namespace BL.Compile.Engine.Encodings
{
    using System.Text;

    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using BL.Compile.Core.Ish.Layouts;
    using Core.Encodings;


    /// <summary>
    /// Implements a singleton for providing encodings for strings
    /// with special sizes.
    /// </summary>
    internal class EncodingFactory
    {
        /// <summary>
        /// Holds the string encoding pairs
        /// </summary>
        private Dictionary<StringEncoding, Encoding> encodings;

        /// <summary>
        /// Gets the Instance of the <see cref="EncodingFactory"/> class
        /// </summary>
        /// <value>The Instance.</value>
        public static EncodingFactory Instance
        {
            get { return factory; }
        }

        /// <summary>
        /// Gets the Supported encodings.
        /// </summary>
        public Dictionary<StringEncoding, Encoding> SupportedEncodings
        {
            get { return encodings; }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="EncodingFactory"/> class from being created.
        /// </summary>
        private EncodingFactory()
        {
            InitEncodings();
        }

        /// <summary>
        /// Prepares all the encodings.
        /// </summary>
        private void InitEncodings()
        {
            encodings = new Dictionary<StringEncoding, Encoding>();

            encodings.Add(StringEncoding.ASCII, Encoding.ASCII);
            encodings.Add(StringEncoding.BigEndianUnicode, Encoding.BigEndianUnicode);
            encodings.Add(StringEncoding.Bcc, new BinaryCodedCharEncoding(false));
            encodings.Add(StringEncoding.LittleEndianBcc, new BinaryCodedCharEncoding(true));
            encodings.Add(StringEncoding.Unicode, Encoding.Unicode);
            encodings.Add(StringEncoding.UTF8, Encoding.UTF8);
        }

        #region fields
        /// <summary>
        /// Holds a static instance of the <see cref="EncodingFactory"/> class.
        /// </summary>
        private static EncodingFactory factory = new EncodingFactory();
        #endregion
    }
}
