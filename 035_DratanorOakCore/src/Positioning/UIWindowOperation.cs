using System;

namespace Dratanor.Oak.Core.Positioning;

/// <summary>
/// Asks the UI to show content in a modal window with the given title.
/// </summary>
public sealed class UIWindowOperation : IUIOperation
{
    public UIWindowOperation(string title, UIOperationContentCreator contentCreator)
    {
        Title = title;
        ContentCreator = contentCreator ?? throw new ArgumentNullException(nameof(contentCreator));
    }

    public UIOperationContentCreator ContentCreator { get; }

    public string Title { get; }
}
