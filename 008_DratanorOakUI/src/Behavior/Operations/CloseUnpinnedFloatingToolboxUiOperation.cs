using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Oak.UI.Behavior.Operations
{
    /// <summary>
    /// Asks the floating toolbox handler to close the toolboxes that are not pinned.
    /// </summary>
    public sealed class CloseUnpinnedFloatingToolboxUiOperation : IUIOperation
    {
    }
}
