/*
 * Provides an always-empty font collection. Count is fixed at zero and enumeration yields nothing,
 * so callers get a valid collection holding no fonts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CorePresentation = Dratanor.PowerPoint.IPresentation;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class ReadOnlyFontCollection : IFontCollection
    {
        public int Count => 0;

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public IEnumerator<IFont> GetEnumerator()
        {
            return Enumerable.Empty<IFont>().GetEnumerator();
        }
    }
}
