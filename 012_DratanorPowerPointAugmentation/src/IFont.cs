/*
 * Declares a font known only by its name, and a countable, enumerable collection of such fonts.
 */
using System.Collections.Generic;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFont
    {
        string Name { get; }
    }

    public interface IFontCollection : IEnumerable<IFont>
    {
        int Count { get; }
    }
}
