using System.Linq;
using BL.Compile.Interface;

namespace BL.Compile.Core.Ish.Layouts
{
    /// <summary>
    /// Provides layout relations.
    /// </summary>
    /// <typeparam name="T">Layout type derived from ILayout interface.</typeparam>
    public interface IChildLayout<T> : ILayout
    {
        /// <summary>
        /// Gets parent layout.
        /// </summary>
        T Parent { get; }
    }
}
