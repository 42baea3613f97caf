/*
 * Layout for a composite structure. It owns exactly one data area of a fixed byte size, created in
 * the constructor with the Composite area type and named after the structure. Its size and its
 * maximum size both report that data area's size, so a composite never grows past its declared
 * size.
 */
namespace BL.Compile.Core.Ish.Layouts
{
    public class CompositeLayout : StructureLayout
    {
        private DataAreaLayout dataAreaLayout;

        /// <summary>
        /// Passes the composite type as the structure's type, and its IsSingleInstance flag as the
        /// structure's instance mode. The size is used only to size the data area.
        /// </summary>
        public CompositeLayout(string name, CompositeType ishType, int size)
            : base(name, StructureLayoutType.Composite, ishType.IsSingleInstance, ishType)
        {
            this.dataAreaLayout = new DataAreaLayout(
                this,
                DataAreaType.Composite,
                name + " Data Area Layout",
                size);
        }

        public DataAreaLayout DataAreaLayout
        {
            get
            {
                return this.dataAreaLayout;
            }
        }

        public CompositeType CompositeType
        {
            get
            {
                // Uses the "as" operator, so this returns null if the first registered type is not
                // a CompositeType.
                return this.IshTypes[0] as CompositeType;
            }
        }

        public override int Size
        {
            get
            {
                return this.dataAreaLayout.Size;
            }
        }

        public override int MaxSize
        {
            get
            {
                return this.Size;
            }
        }
    }
}
