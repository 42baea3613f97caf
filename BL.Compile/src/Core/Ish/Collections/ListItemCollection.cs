namespace BL.Compile.Core.Ish.Collections
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// The items of one list: its header first, then its listlets in chain order.
    /// </summary>
    public class ListItemCollection : Collection<IshItem>
    {
        public ListHeaderItem Header
        {
            get { return this.Count > 0 ? this[0] as ListHeaderItem : null; }
        }
    }
}
