/*
 * An immutable request for a floating editor: its kind, its position context, its pin state and
 * the creator of its content. The second constructor wraps a content factory function and an
 * identity string in a UIOperationContentCreator and hands off to the first constructor. The first
 * constructor rejects a null context or a null content creator.
 */
using System;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.Core.Positioning;

/// <summary>
/// Asks the UI to open a floating editor whose content the content creator builds.
/// </summary>
public sealed class UIFloatingOperation : IUIOperation
{
    public UIFloatingOperation(FloatingContextKind kind, IFloatingEditorPositionContext context, PinnableState state, UIOperationContentCreator contentCreator)
    {
        Kind = kind;
        Context = context ?? throw new ArgumentNullException(nameof(context));
        State = state;
        ContentCreator = contentCreator ?? throw new ArgumentNullException(nameof(contentCreator));
    }

    /// <summary>
    /// The wrapping happens before the null check, so a null function reaches the
    /// UIOperationContentCreator constructor first.
    /// </summary>
    public UIFloatingOperation(FloatingContextKind kind, IFloatingEditorPositionContext context, PinnableState state, Func<IViewable> contentCreator, string identity)
        : this(kind, context, state, new UIOperationContentCreator(contentCreator, identity))
    {
    }

    public FloatingContextKind Kind { get; }

    public IFloatingEditorPositionContext Context { get; }

    public PinnableState State { get; }

    public UIOperationContentCreator ContentCreator { get; }
}
