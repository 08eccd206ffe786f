using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Oak.UI.Behavior.Operations
{
    /// <summary>
    /// Asks the floating window handler to close the floating windows that are not pinned.
    /// </summary>
    public sealed class CloseUnpinnedFloatingWindowsUiOperation : IUIOperation
    {
    }
}
