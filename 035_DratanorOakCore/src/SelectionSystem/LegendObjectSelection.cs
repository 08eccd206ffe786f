/*
 * Selects a legend page object by its key alone; with no equality members, instances compare by
 * reference.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public sealed class LegendObjectSelection : IPageObjectSelection
    {
        public LegendObjectSelection(PageObjectKey pageObjectKey)
        {
            PageObjectKey = pageObjectKey;
        }

        public PageObjectKey PageObjectKey { get; }
    }
}
