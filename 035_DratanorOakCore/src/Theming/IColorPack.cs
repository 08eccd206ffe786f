using Dratanor.Library.Serializable.Collections;
using System.Windows.Media;

namespace Dratanor.Oak.Core.Theming
{
    /// <summary>
    /// Represents a base color and its six variations.
    /// </summary>
    public interface IColorPack
    {
        /// <summary>
        /// Gets the base `Color` that the variations are based on.
        /// </summary>
        /// <value>The base `Color` that the variations are based on.</value>
        Color BaseColor { get; }
    }
}
