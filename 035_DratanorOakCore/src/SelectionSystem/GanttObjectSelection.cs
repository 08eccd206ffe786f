/*
 * The selection state of one Gantt page object: one immutable array per kind of element, a label
 * selection that starts at none, and an axis flag. Create returns the empty state, and every
 * change copies the record through a with-expression. Callers therefore keep the returned record,
 * because the original is left unchanged.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// What is selected in one Gantt object; created empty and filled through <c>with</c>.
/// </summary>
public sealed record GanttObjectSelection(PageObjectKey PageObjectKey) : IPageObjectSelection
{
    /// <summary>
    /// Record equality compares these arrays with ImmutableArray's own Equals, which checks the
    /// underlying array instance. Two selections holding the same items in separate arrays are
    /// therefore unequal.
    /// </summary>
    public ImmutableArray<GanttActivitySelection> Activities { get; init; } = [];
    public ImmutableArray<GanttColumnSelection> Columns { get; init; } = [];
    public ImmutableArray<GanttBarSelection> Bars { get; init; } = [];
    public ImmutableArray<GanttMilestoneSelection> Milestones { get; init; } = [];
    public ImmutableArray<GanttProcessSelection> Processes { get; init; } = [];
    public ImmutableArray<GanttBracketSelection> Brackets { get; init; } = [];
    public ImmutableArray<GanttBracketShadeSelection> BracketShades { get; init; } = [];
    public ImmutableArray<GanttSwimlaneSeparatorSelection> SwimlaneSeparator { get; init; } = [];
    public ILabelSelection LabelSelection { get; init; } = NoneLabelSelection.Instance;
    public bool AxisSelected { get; init; }

    public static GanttObjectSelection Create(PageObjectKey pageObjectKey) => new(pageObjectKey);

    /// <summary>Replaces the selected activities.</summary>
    public GanttObjectSelection WithActivities(params ImmutableArray<GanttActivitySelection> activities) =>
        this with { Activities = activities };

    /// <summary>
    /// ToImmutableArray copies the sequence once, so later changes to the source collection do not
    /// reach the selection.
    /// </summary>
    public GanttObjectSelection WithActivities(IEnumerable<GanttActivitySelection> activities) =>
        this with { Activities = activities.ToImmutableArray() };
}
