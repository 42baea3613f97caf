namespace BL.Compile.Core.Ish
{
    /// <summary>
    /// Type of the listlets (extension items) of a list; always multi-instance.
    /// </summary>
    public class ListListletType : IshType
    {
        private ListHeaderType headerType;

        public ListListletType(string name, int value) : base(name, value, false) {}

        public ListHeaderType HeaderType
        {
            get { return this.headerType; }
            internal set { this.headerType = value; }
        }
    }
}
