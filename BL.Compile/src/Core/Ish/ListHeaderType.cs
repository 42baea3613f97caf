namespace BL.Compile.Core.Ish
{
    /// <summary>
    /// Type of the header item of a list; knows the type of its listlets.
    /// </summary>
    public class ListHeaderType : IshType
    {
        private ListListletType listletType;

        public ListHeaderType(string name, int value, bool singleInstance) : base(name, value, singleInstance) {}

        public ListListletType ListletType
        {
            get { return this.listletType; }
            internal set { this.listletType = value; }
        }
    }
}
