using System;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.Core.Positioning;

/// <summary>
/// Asks the UI to show content in a modal popup window; the content is created only when the
/// popup is shown.
/// </summary>
public sealed class PopupWindowUiOperation : IUIOperation
{
    private readonly Func<IViewable> _createViewable;

    public PopupWindowUiOperation(Func<IViewable> createViewable)
    {
        _createViewable = createViewable ?? throw new ArgumentNullException(nameof(createViewable));
    }

    /// <summary>
    /// Creates fresh content on every call.
    /// </summary>
    public IViewable CreateViewable() => _createViewable();
}
