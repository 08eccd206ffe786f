using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// This process selects a bracket label returning a <see cref="GanttBracketLabelSelection"/>.
/// </summary>
public sealed class GanttBracketLabelSelectionProcess(PageObjectKey pageObjectKey, GanttBracketKey bracketKey) : IProcess<PageSelectionResult, PageSelection>
{
    /// <summary>
    /// The key of the gantt bracket.
    /// </summary>
    public GanttBracketKey BracketKey { get; } = bracketKey;

    /// <summary>
    /// The key of the page object.
    /// </summary>
    public PageObjectKey PageObjectKey { get; } = pageObjectKey;

    /// <inheritdoc/>
    public PageSelection Resolve(PageSelectionResult input)
    {
        // Replaces any earlier selection of this Gantt object with only this bracket label.
        IPageObjectSelection pageObjectSelection = GanttObjectSelection.Create(PageObjectKey) with
        {
            LabelSelection = new GanttBracketLabelSelection(BracketKey)
        };

        // Other page objects are not carried over, so their selection is dropped.
        return PageSelection.Create([pageObjectSelection]);
    }
}
