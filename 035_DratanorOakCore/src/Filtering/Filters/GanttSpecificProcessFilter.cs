/*
 * Defines a domain filter limited to chosen processes, named by an immutable set of
 * GanttProcessKey values. The constructor turns the set into an AnySelector with one
 * DescendantsOfSelector per key. A node therefore passes when it lies under any listed process.
 * WithProcessKeys and WithFilterCore return new instances, and the key set is serialized next to
 * FilterCore.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class GanttSpecificProcessFilter : IFilter, ISyntaxFilter
{
    /// <summary>
    /// Default starts with an empty key set, so its selector is built from zero entries.
    /// </summary>
    public static GanttSpecificProcessFilter Default { get; } = new(FilterCore.Default, []);

    public GanttSpecificProcessFilter(
        FilterCore filterCore,
        ImmutableHashSet<GanttProcessKey> processKeys)
    {
        FilterCore = filterCore;
        ProcessKeys = processKeys;

        _selector = CreateSelector(processKeys);
    }

    public FilterCore FilterCore { get; }

    private AnySelector _selector { get; set; }

    public AbstractIcons Icon => AbstractIcons.MilestonesList;
    public FilterKind Kind => FilterKind.Domain;
    public ImmutableHashSet<GanttProcessKey> ProcessKeys { get; }
    public string Name => "Process";

    /// <summary>
    /// Each key becomes its own alternative. Example: keys {P, Q} give Any(DescendantsOf(Process
    /// P), DescendantsOf(Process Q)).
    /// </summary>
    private static AnySelector CreateSelector(
        ImmutableHashSet<GanttProcessKey> processKeys)
    {
        return AnySelector.Create(
            processKeys.Select(x => new DescendantsOfSelector(new GanttProcessSelector(x))));
    }

    /// <summary>
    /// If _selector is null, for example when the constructor did not run, the selector is rebuilt
    /// from ProcessKeys and cached.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() =>
        _selector ??= CreateSelector(ProcessKeys);

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
            return true;

        if (other is not GanttSpecificProcessFilter g)
            return false;

        // The Count check is a cheap early exit before SequenceEqual walks both sets in their
        // enumeration order.
        return FilterCore.IsDataEqual(g.FilterCore)
            && ProcessKeys.Count == g.ProcessKeys.Count
            && ProcessKeys.SequenceEqual(g.ProcessKeys);
    }

    public IFilter WithFilterCore(FilterCore filterCore) =>
        new GanttSpecificProcessFilter(filterCore, ProcessKeys);

    /// <summary>
    /// Keeps the current FilterCore and passes through the constructor, so the selector is rebuilt
    /// from the new keys.
    /// </summary>
    public GanttSpecificProcessFilter WithProcessKeys(
        ImmutableHashSet<GanttProcessKey> processKeys) =>
        new(FilterCore, processKeys);

    public sealed class Serializer : CompositeSerializer<GanttSpecificProcessFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            // The key set is stored at index 1. The selector is not stored and is recreated from
            // ProcessKeys when it is needed.
            RegisterMember<ImmutableHashSet<GanttProcessKey>>(1, nameof(ProcessKeys));
        }
    }
}
