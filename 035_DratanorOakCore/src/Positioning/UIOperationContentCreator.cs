using System;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.Core.Positioning;

/// <summary>
/// Builds the content of a UI operation (a window, popup or toolbox) when the operation is
/// handled; the identity names the content, so a second request for it can be recognised.
/// </summary>
public sealed class UIOperationContentCreator
{
    private readonly Func<IViewable> _contentCreator;

    public UIOperationContentCreator(Func<IViewable> contentCreator, string identity)
    {
        _contentCreator = contentCreator ?? throw new ArgumentNullException(nameof(contentCreator));
        Identity = identity;
    }

    public string Identity { get; }

    /// <summary>
    /// Creates fresh content on every call.
    /// </summary>
    public (IViewable Viewable, string Identity) CreateViewable() => (_contentCreator(), Identity);
}
