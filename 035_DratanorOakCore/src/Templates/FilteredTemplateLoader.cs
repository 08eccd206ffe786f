/*
 * Keeps the current TemplateFilter in a BehaviorSubject. Each filter-changing method copies that
 * value with `with`, overrides some fields and pushes the copy. Templates calls the wrapped
 * loader's LoadTemplates once for each distinct filter and switches to the newest result stream,
 * which drops the previous one. The Is… query methods return projections of the same subject, so
 * they emit again whenever the filter changes. LocalTemplatePointerResolverAdapter lists a
 * source's local pointers through a supplied function, keeps those that pass the crate, type,
 * single-slide and search checks, and orders them with TemplatePointerComparer.
 */
using System.Collections.Immutable;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Foundation;
using Grunt.Api.Models;
using TemplateType = Grunt.Api.Models.TemplateType;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Adds filtering capabilities to the TemplateLoader.
/// </summary>
public class FilteredTemplateLoader : IFilteredTemplateLoader, ITemplateFilterService
{
    private readonly ITemplateLoader _templateLoader;
    /// <summary>
    /// Starts at TemplateFilter.Blank, so new subscribers get a filter at once; every mutator reads
    /// Value and builds the next filter from it.
    /// </summary>
    private readonly BehaviorSubject<TemplateFilter> _filter = new(TemplateFilter.Blank);
    /// <summary>
    /// Snapshot set by Isolate. It stays null until the first isolation, and while it is null
    /// ApplyPreIsolatedFilter falls back to AllCollections.
    /// </summary>
    private TemplateFilter? _preIsolatedFilterValue;

    public FilteredTemplateLoader(ITemplateLoader templateLoader)
    {
        _templateLoader = templateLoader;
    }

    /// <inheritdoc cref="ITemplateLoader"/>
    public IObservable<bool> HasExceptions => _templateLoader.LoadingState
                                                             .Select(x => x.ErrorCount > 0)
                                                             .StartWith(false);

    /// <inheritdoc cref="ITemplateLoader"/>
    public IObservable<IReadOnlyList<Exception>> Exceptions => _templateLoader.LoadingState
                                                                               .Select(x => x.Errors.Values
                                                                                             .Where(e => e != null)
                                                                                             .Select(e => e!)
                                                                                             .ToList())
                                                                               .StartWith<IReadOnlyList<Exception>>(Array.Empty<Exception>());

    /// <inheritdoc cref="ITemplateFilterService"/>
    public ITemplate? IsolatedTemplate => _filter.Value.IsolatedTemplate;

    /// <inheritdoc cref="ITemplateFilterService"/>
    public string SearchTerm
    {
        get => _filter.Value.SearchTerm;
        // How the sort is chosen: going from "" to "a" switches to Relevance, going from "a" to
        // "ab" keeps whatever sort is active, and clearing to "" resets to NameAscending. The
        // SearchTerm read inside still returns the old term because nothing has been pushed yet.
        set
        {
            // Determine the sorting function to use.
            var sortingFunction = string.IsNullOrEmpty(value) 
                ? TemplateSortingFunction.NameAscending // If the search term is empty, default to sorting by name
                : string.IsNullOrEmpty(SearchTerm)
                    ? TemplateSortingFunction.Relevance // Empty search term, first character
                    : _filter.Value.SortingFunction; // Use the previous sort function

            // Only the search and sort change; the crate, owner, isolation and type settings carry
            // over.
            var newValue = _filter.Value with
            {
                SearchTerm = value,
                SortingFunction = sortingFunction
            };

            // Setting a term equal to the current one, with the same resulting sort, pushes
            // nothing.
            if (!Equals(newValue, _filter.Value))
            {
                _filter.OnNext(newValue);
            }
        }
    }

    /// <inheritdoc cref="ITemplateLoader"/>
    public IObservable<IAsyncEnumerable<ITemplatePointer>> Templates => _filter
                                                                        .DistinctUntilChanged()
                                                                        .Select(_templateLoader.LoadTemplates)
                                                                        .Switch();

    /// <summary>
    /// Returns the display name only when the pointer carries BasicTemplateMetaData. A null pointer
    /// or other metadata gives an empty string, so IsolatedTemplateName emits "" when nothing is
    /// isolated.
    /// </summary>
    private string TemplateDisplayName(ITemplatePointer? templatePointer)
    {
        return ((templatePointer as IMetaDataTemplatePointer)?.MetaData as BasicTemplateMetaData)?.DisplayName ?? string.Empty;
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public void AllCollections()
    {
        // Removes the crate, owner and isolation filters and sets OnlyLocal to null, meaning no
        // local restriction; the search term, sort and type flags are kept.
        _filter.OnNext(_filter.Value with
        {
            OwnerIds = FunctionalList<string>.Empty,
            Crates = FunctionalList<ICrateKey>.Empty,
            IsolatedTemplate = null,
            OnlyLocal = null
        });
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public void ApplyPreIsolatedFilter()
    {
        if (_preIsolatedFilterValue is null)
        {
            // Without an earlier Isolate there is nothing to restore, so the unfiltered collection
            // view is used.
            AllCollections();
            return;
        }

        // Restores the whole snapshot, including the search term and sort that were active then,
        // so search or sort changes made while isolated are discarded.
        _filter.OnNext(_preIsolatedFilterValue);
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public void ClearSearch()
    {
        // Goes through the setter, so the sort reverts to NameAscending as well.
        SearchTerm = string.Empty;
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public void FilterCollection(FunctionalList<ICrateKey> crateKeys)
    {
        // Sets OnlyLocal to false, whereas FilterCollections leaves it null.
        _filter.OnNext(_filter.Value with
        {
            OwnerIds = FunctionalList<string>.Empty, // Remove user filter
            Crates = crateKeys,
            IsolatedTemplate = null,
            OnlyLocal = false
        });
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public void FilterCollection(ICrateKey crateKey)
    {
        // Wraps the key in a one-element list; IsCollectionExplicitlyFiltered(ICrateKey) then
        // reports true for it.
        _filter.OnNext(_filter.Value with
        {
            OwnerIds = FunctionalList<string>.Empty, // Remove user filter
            Crates = FunctionalList.Create(crateKey),
            IsolatedTemplate = null,
            OnlyLocal = false
        });
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public void FilterCollections(IEnumerable<ICrateKey> crateKeys)
    {
        // The sequence is materialised, so later changes to the caller's enumerable do not affect
        // the filter.
        _filter.OnNext(_filter.Value with
        {
            OwnerIds = FunctionalList<string>.Empty, // Remove user filter
            Crates = crateKeys.ToFunctionalList(),
            IsolatedTemplate = null,
            OnlyLocal = null
        });
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public void FilterLocalCollections()
    {
        // With OnlyLocal true, IsAllCollectionsFiltered reports false and
        // IsOnlyLocalTemplatesFiltered reports true.
        _filter.OnNext(_filter.Value with
        {
            OwnerIds = FunctionalList<string>.Empty, // Remove user filter
            Crates = FunctionalList<ICrateKey>.Empty, // Clear collections to enable OnlyLocal
            IsolatedTemplate = null,
            OnlyLocal = true
        });
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public void FilterOwner(string ownerId)
    {
        // Replaces any earlier owner selection with a one-element list and drops the crate
        // selection, so owner and crate filters never combine here.
        _filter.OnNext(_filter.Value with
        {
            OwnerIds = FunctionalList.Create(ownerId),
            Crates = FunctionalList<ICrateKey>.Empty, // Remove collection filter
            IsolatedTemplate = null,
            OnlyLocal = null
        });
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public void FilterType(TemplateFilterType filterType, bool enable)
    {
        // Bitwise update: with Slide|Image set, FilterType(Slide, false) leaves Image, and
        // FilterType(Object, true) then gives Image|Object.
        filterType = enable
            ? _filter.Value.FilterType | filterType
            : _filter.Value.FilterType & ~filterType;

        // The new value is pushed even when the flags did not change; Templates skips repeated
        // equal filters through DistinctUntilChanged.
        _filter.OnNext(_filter.Value with
        {
            FilterType = filterType
        });
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public IObservable<bool> IsAllCollectionsFiltered()
    {
        // OnlyLocal null and false both count as not local-only; only true makes this false.
        return _filter.Select(x => x.Crates.IsEmpty() &&
                                   x.OwnerIds.IsEmpty() &&
                                   x.IsolatedTemplate is null &&
                                   !(x.OnlyLocal is true));
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public IObservable<bool> IsCollectionExplicitlyFiltered(FunctionalList<ICrateKey> crateKeys)
    {
        // Order-sensitive: the same keys in a different order give false.
        return _filter.Select(x => x.Crates.SequenceEqual(crateKeys));
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public IObservable<bool> IsCollectionExplicitlyFiltered(ICrateKey crateKey)
    {
        // True when the key is among the selected crates, even if others are selected too.
        return _filter.Select(x => x.Crates.Contains(crateKey));
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public bool IsFilteredOnType(TemplateFilterType filterType)
    {
        // True only when every bit of filterType is set; a combined argument requires all of its
        // flags.
        return (_filter.Value.FilterType & filterType) == filterType;
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public IObservable<string> IsolatedTemplateName()
    {
        // Emits for each filter change, including changes unrelated to isolation.
        return _filter.Select(x => x.IsolatedTemplate?.Pointer).Select(TemplateDisplayName);
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public void Isolate(ITemplate isolatedTemplate)
    {
        // The snapshot must be taken before pushing, or ApplyPreIsolatedFilter would restore the
        // isolated state. Calling Isolate twice in a row overwrites the snapshot with the first
        // isolated filter.
        _preIsolatedFilterValue = _filter.Value;
        _filter.OnNext(_filter.Value with
        {
            OwnerIds = FunctionalList<string>.Empty, // Remove user filter
            Crates = FunctionalList<ICrateKey>.Empty, // Remove collection filter
            IsolatedTemplate = isolatedTemplate,
            OnlyLocal = null
        });
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public IObservable<bool> IsOnlyLocalTemplatesFiltered()
    {
        // A null OnlyLocal is reported as false.
        return _filter.Select(x => x.OnlyLocal ?? false);
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public IObservable<bool> IsOwnerExplicitlyFiltered(string ownerId)
    {
        return _filter.Select(x => x.OwnerIds.Contains(ownerId));
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public IObservable<bool> IsTemplateIsolated()
    {
        return _filter.Select(x => x.IsolatedTemplate != null);
    }

    /// <inheritdoc cref="ITemplateLoader"/>
    public void Refresh()
    {
        // Only the wrapped loader is refreshed; the filter stays as it is.
        _templateLoader.Refresh();
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public IObservable<TemplateSortingFunction> SelectedSortingFunction()
    {
        return _filter.Select(x => x.SortingFunction);
    }

    /// <inheritdoc cref="ITemplateFilterService"/>
    public void SetSorting(TemplateSortingFunction sortingFunction)
    {
        // Avoids pushing a filter that differs in nothing.
        if (sortingFunction == _filter.Value.SortingFunction)
        {
            // It's already this sorting function, do nothing
            return;
        }
        
        _filter.OnNext(_filter.Value with
        {
            SortingFunction = sortingFunction
        });
    }
}

/// <summary>
/// Wraps a function that lists a source's local template pointers and streams the pointers that
/// match a TemplateFilter.
/// </summary>
public sealed class LocalTemplatePointerResolverAdapter
{
    /// <summary>
    /// Separators that split the search into words; every word has to match.
    /// </summary>
    private static char[] s_searchSplitCharacters = [' ', ',', ';', '/'];
    
    /// <summary>
    /// Awaited once per GetTemplates call; nothing is cached here.
    /// </summary>
    private readonly Func<ITemplateSource, Task<ImmutableArray<ITemplatePointer>>> _func;
    
    public LocalTemplatePointerResolverAdapter(Func<ITemplateSource, Task<ImmutableArray<ITemplatePointer>>> func)
    {
        _func = func;
    }

    private bool IsMatchCore(ITemplatePointer templatePointer, string search)
    {
        // Pointers without BasicTemplateMetaData never match a non-empty search.
        if (templatePointer is not IMetaDataTemplatePointer { MetaData: BasicTemplateMetaData metaData })
        {
            return false;
        }

        var displayName = metaData.DisplayName.ToLowerInvariant();
        var author = metaData.Author.ToLowerInvariant();

        // Words combine with AND, fields with OR, as substring tests: "deck anna" matches the name
        // "Sales Deck" by author "Anna Lee", because "deck" is in the name and "anna" in the
        // author, while "deck bob" fails.
        foreach (var searchTerm in search.Split(s_searchSplitCharacters, StringSplitOptions.RemoveEmptyEntries))
        {
            if (!displayName.Contains(searchTerm) && !author.Contains(searchTerm))
            {
                return false;
            }
        }

        return true;
    }
    
    private bool IsMatchingFilteredType(TemplateType templateType, TemplateFilterType filterType)
    {
        // Unknown template types map to None.
        var templateFilterType = templateType switch
        {
            TemplateType.Presentation => TemplateFilterType.Presentation,
            TemplateType.Slide => TemplateFilterType.Slide,
            TemplateType.Object => TemplateFilterType.Object,
            TemplateType.Image => TemplateFilterType.Image,
            _ => TemplateFilterType.None
        };

        // A type passes only when its mapped flag is contained in filterType; with Slide|Image
        // enabled, an Object template fails.
        return (filterType & templateFilterType) == templateFilterType;
    }

    private bool IsMatch(ITemplatePointer template, string search)
    {
        // A blank or whitespace-only search matches every pointer, including those without
        // metadata.
        if (string.IsNullOrWhiteSpace(search))
        {
            return true;
        }

        // Lower-casing here pairs with the lower-cased fields in IsMatchCore, which makes matching
        // case-insensitive.
        search = search.ToLowerInvariant().Trim();
        return IsMatchCore(template, search);
    }
    
    private bool IsMatch(ITemplatePointer template, TemplateFilter filter)
    {
        // An empty crate list means no crate restriction.
        if (filter.Crates.Length > 0 && !filter.Crates.Contains(template.Source.CrateKey))
        {
            return false;
        }

        // No owner based filtering for local

        if (!IsMatchingFilteredType(template.TemplateType, filter.FilterType))
        {
            return false;
        }

        // Slide pointers whose SingleSlide is false are left out of normal listings; the isolation
        // branch of GetTemplates yields slide pointers without this check.
        if (template is LocalPptxSlideTemplatePointer { SingleSlide: false })
        {
            return false;
        }

        return IsMatch(template, filter.SearchTerm);
    }

    /// <summary>
    /// Find all templates. There are not many local templates per default, 
    /// so we are currently fine with a blocking call.
    /// </summary>
    public async IAsyncEnumerable<ITemplatePointer> GetTemplates(ITemplateSource templateSource, TemplateFilter filter)
    {
        // The isolation branch ignores the owner, crate, type and search filters and the sorting.
        // It yields each slide pointer whose checksum equals the isolated deck's, in the
        // function's order, and yields nothing when the isolated pointer is not a
        // LocalPptxDeckTemplatePointer.
        if (filter.IsolatedTemplate != null)
        {
            var metadataTemplate = default(ITemplatePointer);
            var templates = await _func(templateSource);
            foreach (var templatePointer in templates)
            {
                if (templatePointer is not LocalPptxSlideTemplatePointer slideTemplate)
                {
                    continue;
                }
                if (filter.IsolatedTemplate.Pointer is LocalPptxDeckTemplatePointer deckTemplate && 
                    slideTemplate.Checksum == deckTemplate.Checksum)
                {
                    // return the single slide from this deck
                    metadataTemplate = templatePointer;
                    yield return metadataTemplate;
                }
            }
            yield break;
        }

        // The owner check applies to the whole source: a non-matching owner yields nothing, and
        // the function is not called.
        if (filter.OwnerIds.Length > 0 && !filter.OwnerIds.Contains(templateSource.TemplateOwnerId))
        {
            yield break;
        }

        var foundTemplates = await _func(templateSource);
        // OrderBy buffers every match before the first item is yielded, so the full list is
        // filtered and sorted up front.
        IOrderedEnumerable<ITemplatePointer> orderedEnumerable = foundTemplates.Where(x => IsMatch(x, filter))
                                                                .OrderBy(x => x, new TemplatePointerComparer(filter));
        foreach (var template in orderedEnumerable)
        {
            yield return template;
        }
    }
}
