/*
 * Defines a domain filter limited to chosen milestones, named by an immutable set of
 * GanttMilestoneKey values. The constructor turns the set into an AnySelector with one
 * DescendantsOfSelector per key. A node therefore passes when it lies under any listed milestone.
 * WithMilestoneKeys and WithFilterCore return new instances, and the key set is serialized next to
 * FilterCore.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class GanttSpecificMilestonesFilter : IFilter, ISyntaxFilter
{
    /// <summary>
    /// Default starts with an empty key set, so its selector is built from zero entries.
    /// </summary>
    public static GanttSpecificMilestonesFilter Default { get; } = new(FilterCore.Default, []);

    public GanttSpecificMilestonesFilter(
        FilterCore filterCore,
        ImmutableHashSet<GanttMilestoneKey> milestoneKeys)
    {
        FilterCore = filterCore;
        MilestoneKeys = milestoneKeys;

        _selector = CreateSelector(milestoneKeys);
    }

    public FilterCore FilterCore { get; }

    private AnySelector _selector { get; set; }

    public AbstractIcons Icon => AbstractIcons.MilestonesList;
    public FilterKind Kind => FilterKind.Domain;
    public ImmutableHashSet<GanttMilestoneKey> MilestoneKeys { get; }
    public string Name => "Milestone";

    /// <summary>
    /// Each key becomes its own alternative. Example: keys {A, B} give Any(DescendantsOf(Milestone
    /// A), DescendantsOf(Milestone B)).
    /// </summary>
    private static AnySelector CreateSelector(
        ImmutableHashSet<GanttMilestoneKey> milestoneKeys)
    {
        return AnySelector.Create(
            milestoneKeys.Select(x => new DescendantsOfSelector(new GanttMilestoneSelector(x))));
    }

    /// <summary>
    /// If _selector is null, for example when the constructor did not run, the selector is rebuilt
    /// from MilestoneKeys and cached.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => 
        _selector ??= CreateSelector(MilestoneKeys);

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
            return true;

        if (other is not GanttSpecificMilestonesFilter g)
            return false;

        // The Count check is a cheap early exit before SequenceEqual walks both sets in their
        // enumeration order.
        return FilterCore.IsDataEqual(g.FilterCore)
            && MilestoneKeys.Count == g.MilestoneKeys.Count
            && MilestoneKeys.SequenceEqual(g.MilestoneKeys);
    }

    public IFilter WithFilterCore(FilterCore filterCore) =>
        new GanttSpecificMilestonesFilter(filterCore, MilestoneKeys);

    /// <summary>
    /// Keeps the current FilterCore and passes through the constructor, so the selector is rebuilt
    /// from the new keys.
    /// </summary>
    public GanttSpecificMilestonesFilter WithMilestoneKeys(
        ImmutableHashSet<GanttMilestoneKey> milestoneKeys) =>
        new(FilterCore, milestoneKeys);

    public sealed class Serializer : CompositeSerializer<GanttSpecificMilestonesFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            // The key set is stored at index 1. The selector is not stored and is recreated from
            // MilestoneKeys when it is needed.
            RegisterMember<ImmutableHashSet<GanttMilestoneKey>>(1, nameof(MilestoneKeys));
        }
    }
}
