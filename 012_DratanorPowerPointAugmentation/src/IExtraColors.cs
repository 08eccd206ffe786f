/*
 * Declares an indexed, countable and enumerable list of extra RGB colors that can be appended to.
 */
using System.Collections.Generic;
using Dratanor.Office.Augmentation.Types;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IExtraColors : IEnumerable<OfficeRGB>
    {
        int Count { get; }
        OfficeRGB this[int i] { get; }

        void Add(OfficeRGB color);
    }
}
