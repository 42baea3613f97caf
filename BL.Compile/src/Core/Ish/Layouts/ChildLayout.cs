/*
 * Base for layouts that belong to another layout. The constructor rejects a null parent and stores
 * it once, so Parent is fixed for the object's lifetime and cannot be replaced.
 */
using System;

namespace BL.Compile.Core.Ish.Layouts
{
    public abstract class ChildLayout<T> : Layout, IChildLayout<T>
        where T : Layout
    {
        #region Fields

        private T parent;

        #endregion

        #region Constructors

        protected ChildLayout(string name, T parent)
            : base(name)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            this.parent = parent;
        }
        #endregion

        #region Properties

        public T Parent
        {
            get
            {
                return this.parent;
            }
        }
        #endregion
    }
}
