/*
 * Root of the layout hierarchy. It holds a name that must not be null or empty, and it leaves the
 * byte Size to each subclass.
 */
using System;
using BL.Compile.Interface;

namespace BL.Compile.Core.Ish.Layouts
{
    public abstract class Layout : ILayout
    {
        #region Fields

        private string name;

        #endregion

        #region Constructors

        protected Layout(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            // An empty name gets ArgumentException, separate from the null case. A name made only
            // of whitespace is accepted.
            if (name == string.Empty)
            {
                throw new ArgumentException("name");
            }
            this.name = name;
        }
        #endregion

        #region Properties

        public abstract int Size { get; }
        public string Name
        {
            get
            {
                return this.name;
            }
        }
        #endregion
    }
}
