/*
 * Turns each result from a project pipeline into suggested logo images for every logo modifier in
 * the document. Each result is folded by Scan into an immutable Container and pushed into a
 * BehaviorSubject. The Container holds a name-to-task map of remote image lookups and a
 * per-modifier list of text names, each paired with a local image key or none. Remote lookups
 * start once per new name and stay in the map across later results. Callers either read the
 * current Container or observe it, and each name becomes a local or remote entry.
 */
using System.Collections.Immutable;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Services;

public sealed class LogoResolver : ILogoResolver, IDisposable
{
    /// <summary>
    /// Accepts only a single paragraph made purely of text runs whose plain text is 2 to 49
    /// characters long; "Acme" passes, while "A" or a mixed-inline paragraph does not.
    /// </summary>
    public static bool FilterSearch(Text source) =>
        source is { Blocks.Length: 1 } &&
        source.Blocks[0] is Paragraph paragraph &&
        !paragraph.Inlines.Any(x => x is not TextRun) &&
        paragraph.ToPlainText() is { Length: > 1 and < 50 };

    private readonly IProjectPipeline _projectPipeline;
    private readonly IRemoteResourceLocator _resourceLocator;
    private readonly IDisposable _subscription;
    /// <summary>
    /// Seeded with an empty Container, so Value and new subscribers have something to read before
    /// the pipeline first emits.
    /// </summary>
    private readonly BehaviorSubject<Container> _container = new(EmptyContainer());

    public LogoResolver(IRemoteResourceLocator resourceLocator, IProjectPipeline projectPipeline)
    {
        _resourceLocator = resourceLocator;
        _projectPipeline = projectPipeline;

        // The subscription keeps this object fed; Dispose ends it, and the subject then keeps its
        // last Container.
        _subscription = _projectPipeline
            .Scan(EmptyContainer(), UpdateContainer)
            .Subscribe(_container);
    }

    private Text DataForNode(ISyntaxPackageResult package, ISyntaxNodePath node, DataPointerConstraint constraint)
    {
        // A row or column key selects a table cell, and a missing cell reads as empty text;
        // otherwise the node's DataProperty value is used.
        if (constraint.ColumnKey is not null || constraint.RowKey is not null)
            return package.GetDataValue(node, constraint) ?? Text.Empty;

        return package.ResolveValue<Text, DataProperty>(node);
    }

    private static Container EmptyContainer() => new(ImmutableDictionary<string, Task<IResourceItem>>.Empty,
        ImmutableDictionary<ModifierKey, LogoModifierState>.Empty);

    private ImmutableDictionary<ModifierKey, LogoModifierState> ExtractLogoModifierStates(
        IModifiablePageObjectResult result)
    {
        var package = result.Package;
        // ToImmutableDictionary throws if two logo modifiers of one object share a key.
        return result.Modifiers.Flatten().OfType<LogoModifier>()
            .Select(x => (Key: x.GetKey(), State: StateForModifierResult(package, x)))
            .ToImmutableDictionary(x => x.Key, x => x.State);
    }

    private async Task<IResourceItem> GetRemoteSuggestion(string name)
    {
        // Candidates are awaited in the order found, and the first non-null item wins; if none
        // resolves, the result is ImageResource.Empty.
        var results = await _resourceLocator.Find(name).ConfigureAwait(false);
        var resources = results.Select(x => _resourceLocator.Get(x.identifier));
        foreach (var resource in resources)
        {
            if (resource is null)
                continue;
            var found = await resource.ConfigureAwait(false);
            if (found is not null)
                return found.item;
        }
        return ImageResource.Empty;
    }

    private ModifierLogoEntry LocalResourceSuggestion(string name, ResourceItemKey key)
    {
        var value = _projectPipeline.LastResult.Project.Resources.FindItem(key);
        // A key missing from the project's resources yields null, and SuggestionsForModifier then
        // drops the entry.
        if (!value.HasValue) return null;
        return new ModifierLogoEntry(name, true, Task.FromResult(value.Value));
    }

    private ModifierLogoEntry? ResourceSuggestion(string name)
    {
        // Only names that UpdateContainer queued for remote lookup are in Mapping.
        if (_container.Value.Mapping.TryGetValue(name, out var result))
        {
            return new ModifierLogoEntry(name, false, result);
        }

        return null;
    }

    private LogoModifierState StateForModifierResult(ISyntaxPackageResult package, LogoModifier logoModifier)
    {
        var selector = logoModifier.ModifierCore.GetSelector();
        var resolvedNodes = package.FindBySelector(selector);
        var constraint = logoModifier.ValueSource.GetConstraint();
        var nodes = resolvedNodes
            .Select(p => DataForNode(package, p, constraint))
            .Where(FilterSearch);
        // Memoized because the names are enumerated again by Contains and Except.
        var names = nodes
            .Select(x => x.ToPlainText())
            .Memoize();
        // Pairs each string condition whose text matches a node name with its image key. Names
        // with no such condition follow with a null key. For example, names {"Acme","Beta"} and a
        // condition "Acme" with key K give [("Acme",K),("Beta",null)], sorted by name.
        var modifierSuggestions = logoModifier
            .CalculatedValue
            .Conditions
            .Where(x => x.Criteria is CalculatedValueCriteriaString)
            .Select(x => (((CalculatedValueCriteriaString) x.Criteria).Text, (ResourceItemKey?) x.Value.ImageKey))
            .Where(x => names.Contains(x.Item1));
        var nonNameModifierSuggestions = names
            .Except(modifierSuggestions.Select(x => x.Item1))
            .Select(x => (x, (ResourceItemKey?) null));
        return new LogoModifierState(modifierSuggestions.Concat(nonNameModifierSuggestions)
            .OrderBy(x => x.Item1)
            .ToImmutableArray());
    }

    private ImmutableArray<ModifierLogoEntry> SuggestionsForModifier(Container container, ModifierKey modifierKey)
    {
        if (!container.States.TryGetValue(modifierKey, out var result))
            return ImmutableArray<ModifierLogoEntry>.Empty;
        // A name with a local key looks it up in the project's resources. Any other name reuses
        // its pending remote task.
        return result.Names
            .Select(x => x.Item2.HasValue
                ? LocalResourceSuggestion(x.Item1, x.Item2.Value)
                : ResourceSuggestion(x.Item1))
            .ExceptNulls()
            .ToImmutableArray();
    }

    private Container UpdateContainer(Container container, ProjectResult result)
    {
        var mapping = container.Mapping;
        // AddRange throws when two objects yield the same modifier key with different states.
        var modifierMapping = result
            .Document
            .Pages
            .SelectMany(x => x
                .Objects)
            .OfType<IModifiablePageObjectResult>()
            .Select(x => ExtractLogoModifierStates(x))
            .Aggregate(ImmutableDictionary<ModifierKey, LogoModifierState>.Empty, (a, x) => a.AddRange(x));

        // The query is lazy and its lambda reads the variable mapping, so each name is checked
        // against the map as the loop grows it. A name shared by several modifiers is therefore
        // added only once, and Add never sees a repeat.
        var addableItems = modifierMapping
            .Values
            .SelectMany(x => x.Names)
            .Where(x => x.Item2 == null && !mapping.ContainsKey(x.Item1))
            .Select(x => x.Item1);
        foreach (var s in addableItems)
        {
            // The lookup starts here and is stored unawaited; States is rebuilt from each result,
            // but Mapping only grows.
            mapping = mapping.Add(s, GetRemoteSuggestion(s));
        }

        return new Container(mapping, modifierMapping);
    }

    private sealed record Container(
        ImmutableDictionary<string, Task<IResourceItem>> Mapping,
        ImmutableDictionary<ModifierKey, LogoModifierState> States);

    private sealed record LogoModifierState(ImmutableArray<(string, ResourceItemKey?)> Names);

    public void Dispose()
    {
        _subscription.Dispose();
    }

    public ImmutableArray<ModifierLogoEntry> GetSuggestions(ModifierKey modifierKey)
    {
        return SuggestionsForModifier(_container.Value, modifierKey);
    }

    /// <summary>
    /// Because the subject is a BehaviorSubject, each subscriber gets the current suggestions at
    /// once, then one array per pipeline result.
    /// </summary>
    public IObservable<ImmutableArray<ModifierLogoEntry>> ObserveSuggestions(ModifierKey modifierKey) =>
        _container.Select(c => SuggestionsForModifier(c, modifierKey));
}
