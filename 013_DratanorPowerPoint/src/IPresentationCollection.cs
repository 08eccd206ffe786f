/*
 * Adds to the presentation collection two ways to get a presentation: Add creates one and Open
 * loads one from a file. Both create a window by default, and Open by default is neither read-only
 * nor untitled.
 */
using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    public interface IPresentationCollection : IOfficeCollection<IPresentation>
    {
        IPresentation Add(bool withWindow = true);
        IPresentation Open(string fileName, bool readOnly = false, bool untitled = false, bool withWindow = true);
    }
}
