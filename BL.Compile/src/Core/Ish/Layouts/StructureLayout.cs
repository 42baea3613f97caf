namespace BL.Compile.Core.Ish.Layouts
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Layout of an ISH structure (a composite or a list): its kind and the ISH types it lays out.
    /// </summary>
    public abstract class StructureLayout : Layout
    {
        private StructureLayoutType layoutType;
        private bool allowBlockNotExist;
        private ReadOnlyCollection<IshType> ishTypes;

        protected StructureLayout(string name, StructureLayoutType layoutType, bool allowBlockNotExist, params IshType[] ishTypes)
            : base(name)
        {
            if (ishTypes == null || ishTypes.Length == 0 || ishTypes[0] == null)
            {
                throw new ArgumentNullException("ishTypes");
            }
            List<IshType> types = new List<IshType>();
            foreach (IshType ishType in ishTypes)
            {
                if (ishType != null)
                {
                    types.Add(ishType);
                }
            }
            this.layoutType = layoutType;
            this.allowBlockNotExist = allowBlockNotExist;
            this.ishTypes = types.AsReadOnly();
        }

        public StructureLayoutType LayoutType
        {
            get { return this.layoutType; }
        }

        /// <summary>
        /// Gets whether the codeplug may lack an item of this structure.
        /// </summary>
        public bool AllowBlockNotExist
        {
            get { return this.allowBlockNotExist; }
        }

        /// <summary>
        /// Gets the ISH types: the composite type, or the list header type then the listlet type.
        /// </summary>
        public IList<IshType> IshTypes
        {
            get { return this.ishTypes; }
        }

        public abstract int MaxSize { get; }
    }
}
