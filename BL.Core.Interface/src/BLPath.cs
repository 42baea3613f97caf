using System;

namespace BL.Core.Interface
{
    /// <summary>
    /// Constants for BL path
    /// </summary>
    public static class BLPath
    {
        /// <summary>
        /// Path String to select the parent node of current node.
        /// </summary>
        public const string ParentNode = "..";

        /// <summary>
        /// Path String to select the current node.
        /// </summary>
        public const string CurrentNode = ".";

        /// <summary>
        /// The spliter of Path
        /// </summary>
        public const Char Spliter = '/';

        /// <summary>
        /// The start of a relative path
        /// </summary>
        public const Char RelPathStart = '.';

        /// <summary>
        /// The mark for attribute.
        /// </summary>
        public const Char AttriFlag = '@';

        /// <summary>
        /// Mark for start of array index
        /// </summary>
        public const Char CursorLeft = '[';

        /// <summary>
        /// Mark for end of array index
        /// </summary>
        public const Char CursorRight = ']';

        public const string SpliterAttriFlag = "/@";

        public const string PathIdxFlag = "%d";
        public const string PathIdxFlagAll = "[%d]";

        public const string IndexRangeFlag = "-";
    }
}
