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
    private readonly Action<IViewable>? _initializer;

    public UIOperationContentCreator(Func<IViewable> contentCreator, string identity)
    {
        _contentCreator = contentCreator ?? throw new ArgumentNullException(nameof(contentCreator));
        Identity = identity;
    }

    /// <summary>
    /// The initializer is handed each content as it is created.
    /// </summary>
    public UIOperationContentCreator(Func<IViewable> contentCreator, Action<IViewable> initializer, string identity)
        : this(contentCreator, identity)
    {
        _initializer = initializer ?? throw new ArgumentNullException(nameof(initializer));
    }

    public string Identity { get; }

    /// <summary>
    /// Creates fresh content on every call.
    /// </summary>
    public (IViewable Viewable, string Identity) CreateViewable()
    {
        var viewable = _contentCreator();
        _initializer?.Invoke(viewable);
        return (viewable, Identity);
    }
}
