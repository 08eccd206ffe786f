/*
 * A page object selection that holds only the selected object's key.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.SelectionSystem;

public sealed class ErrorObjectSelection(PageObjectKey pageObjectKey) : IPageObjectSelection
{
    public PageObjectKey PageObjectKey { get; } = pageObjectKey;
}
