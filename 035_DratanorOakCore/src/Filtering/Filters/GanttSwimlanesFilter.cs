/*
 * Defines a structure filter for chosen swim lanes, named by an immutable set of GanttSwimlaneKey
 * values. The constructor turns the set into an AnySelector with one DescendantsOfSelector per
 * lane. A node therefore passes when it lies under any listed lane. WithSwimlaneKeys and
 * WithFilterCore return new instances, and the key set is serialized next to FilterCore.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class GanttSwimlanesFilter : IFilter, ISyntaxFilter
{
    /// <summary>
    /// Default starts with an empty lane set, so its selector is built from zero entries.
    /// </summary>
    public static GanttSwimlanesFilter Default { get; } = new(FilterCore.Default, []);

    public GanttSwimlanesFilter(
        FilterCore filterCore,
        ImmutableHashSet<GanttSwimlaneKey> swimlaneKeys)
    {
        FilterCore = filterCore;
        SwimlaneKeys = swimlaneKeys;

        _selector = CreateSelector(swimlaneKeys);
    }

    public FilterCore FilterCore { get; }

    private AnySelector _selector { get; set; }

    public AbstractIcons Icon => AbstractIcons.RowSelect;
    public FilterKind Kind => FilterKind.Structure;
    public string Name => "Swim lanes";
    public ImmutableHashSet<GanttSwimlaneKey> SwimlaneKeys { get; }

    /// <summary>
    /// Each lane key becomes its own alternative. Example: lanes {L1, L2} give
    /// Any(DescendantsOf(Swimlane L1), DescendantsOf(Swimlane L2)).
    /// </summary>
    private static AnySelector CreateSelector(ImmutableHashSet<GanttSwimlaneKey> swimlaneKeys)
    {
        return AnySelector.Create(
            swimlaneKeys.Select(x => new DescendantsOfSelector(new GanttSwimlaneSelector(x))));
    }

    /// <summary>
    /// If _selector is null, for example when the constructor did not run, the selector is rebuilt
    /// from SwimlaneKeys and cached.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => 
        _selector ??= CreateSelector(SwimlaneKeys);

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
            return true;

        if (other is not GanttSwimlanesFilter g)
            return false;

        // SetEquals compares membership only, so {L1, L2} equals {L2, L1} whatever order the sets
        // enumerate in.
        return FilterCore.IsDataEqual(g.FilterCore)
            && SwimlaneKeys.SetEquals(g.SwimlaneKeys);
    }

    public IFilter WithFilterCore(FilterCore filterCore) =>
        new GanttSwimlanesFilter(filterCore, SwimlaneKeys);

    /// <summary>
    /// Keeps the current FilterCore and passes through the constructor, so the selector is rebuilt
    /// from the new lanes.
    /// </summary>
    public GanttSwimlanesFilter WithSwimlaneKeys(
        ImmutableHashSet<GanttSwimlaneKey> swimlaneKeys) =>
        new(FilterCore, swimlaneKeys);

    public sealed class Serializer : CompositeSerializer<GanttSwimlanesFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            // The lane set is stored at index 1. The selector is not stored and is recreated from
            // SwimlaneKeys when it is needed.
            RegisterMember<ImmutableHashSet<GanttSwimlaneKey>>(1, nameof(SwimlaneKeys));
        }
    }
}
