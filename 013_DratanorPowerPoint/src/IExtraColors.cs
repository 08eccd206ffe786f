/*
 * Holds a presentation's extra colors as plain ints that can be counted, added one at a time, read
 * by index or enumerated.
 */
using System.Collections.Generic;

namespace Dratanor.PowerPoint
{
    public interface IExtraColors : IEnumerable<int>
    {
        int Count { get; }
        void Add(int bgr);
        int this[int i] { get; }
    }
}
