/*
 * Builds a small Gantt syntax tree by hand and asks a modifier's selector whether it accepts each
 * label node. This shows how Gantt milestone filters in the include and exclude lists decide which
 * labels a text modifier reaches. Gantt returns the paths to the two milestone labels and to the
 * process label, and Reaches calls the selector with an empty ambient context.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Xunit;

namespace Dratanor.Tests.OakCore.Filtering;

/// <summary>
/// The labels of a Gantt chart that a modifier reaches through its Gantt filters: a filter that
/// names milestones or processes leaves the others' labels out.
/// </summary>
public sealed class GanttFilterTests
{
    /// <summary>
    /// These keys are shared by the tree and by the filters, so a filter can name a milestone that
    /// actually appears in the tree.
    /// </summary>
    private static readonly GanttMilestoneKey s_kickoff = GanttMilestoneKey.CreateUnique();
    private static readonly GanttMilestoneKey s_review = GanttMilestoneKey.CreateUnique();
    private static readonly GanttProcessKey s_draft = GanttProcessKey.CreateUnique();

    // A Gantt with two milestones and one process, each holding its label: the label paths.
    private static (ISyntaxNodePath Kickoff, ISyntaxNodePath Review, ISyntaxNodePath Draft) Gantt()
    {
        // One producer owns every annotation in the tree.
        var owner = new PlotDefinitionProducer(PlotDefinitionKey.CreateUnique(), null!);
        var date = new DateTime(2026, 3, 2);
        // Each milestone node holds one label child, so each label sits one level below its
        // milestone.
        SyntaxNode Milestone(GanttMilestoneKey key) => new(
            new GanttMilestoneAnnotation(owner, key, date, new GanttGlobalMilestonePosition(GanttMilestoneLocation.Center), Text.Empty),
            [new SyntaxNode(new GanttMilestoneLabelAnnotation(owner, InheritDataPointer.Instance, null!))]);
        var process = new SyntaxNode(
            new GanttProcessAnnotation(owner, s_draft, date, date.AddDays(5), Text.Empty),
            [new SyntaxNode(new GanttProcessLabelAnnotation(owner, InheritDataPointer.Instance, null!))]);
        // The children are ordered kickoff, review, draft, and the Traverse indices below depend
        // on that order.
        var root = new SyntaxNodePath(new SyntaxNode(
            new GanttObjectSyntaxAnnotation(ImmutableArray<StructureDimensionResult>.Empty, ImmutableArray<StructureDimensionResult>.Empty, owner),
            [Milestone(s_kickoff), Milestone(s_review), process]));
        // Traverse(i) steps into the i-th child, so Traverse(1).Traverse(0) is the label under the
        // review milestone.
        return (root.Traverse(0).Traverse(0), root.Traverse(1).Traverse(0), root.Traverse(2).Traverse(0));
    }

    /// <summary>
    /// The label's path is judged as a whole, so the milestone or process above a label decides
    /// whether a Gantt filter accepts it.
    /// </summary>
    private static bool Reaches(ModifierCore core, ISyntaxNodePath path) =>
        core.GetSelector().Accepts(path, SyntaxAmbientContext.Empty, null!);

    [Fact]
    public void A_filter_on_one_milestone_reaches_only_that_milestones_label()
    {
        // In the Text domain, the include list holds only a filter naming kickoff, and the exclude
        // list is empty.
        var core = ModifierCore.Create(ModifierKey.CreateUnique(), FilterDomain.Text,
            [GanttSpecificMilestonesFilter.Default.WithMilestoneKeys([s_kickoff])], []);
        var gantt = Gantt();

        Assert.True(Reaches(core, gantt.Kickoff));
        Assert.False(Reaches(core, gantt.Review));
        // The process label does not belong to the named milestone, so it is not accepted either.
        Assert.False(Reaches(core, gantt.Draft));
    }

    [Fact]
    public void Excluding_the_milestones_leaves_the_process_labels()
    {
        // With nothing included, the process label is still reached. Excluding every milestone
        // removes both milestone labels.
        var core = ModifierCore.Create(ModifierKey.CreateUnique(), FilterDomain.Text, [], [GanttMilestonesFilter.Default]);
        var gantt = Gantt();

        Assert.False(Reaches(core, gantt.Kickoff));
        Assert.False(Reaches(core, gantt.Review));
        Assert.True(Reaches(core, gantt.Draft));
    }
}
