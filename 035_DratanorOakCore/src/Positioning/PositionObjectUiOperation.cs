/*
 * Names the page object that a positioning UI operation applies to, by a key fixed at
 * construction.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Positioning;

public class PositionObjectUiOperation : IUIOperation
{
    public PositionObjectUiOperation(PageObjectKey pageObjectKey)
    {
        PageObjectKey = pageObjectKey;
    }

    public PageObjectKey PageObjectKey { get; }
}
