/*
 * Contract for a snapshot that exposes one page object.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core
{
    public interface ISinglePageObjectSnapshot
    {
        IPageObject PageObject { get; }
    }
}
