/*
 * Turns cloud template sources into template pointers in one of two ways. GetTemplates either
 * lists the children of one isolated presentation, or runs a cloud search across the collections
 * left after owner and crate filtering. For an isolated deck, the deck is downloaded and its
 * slides are resolved in batches of concurrent client calls. Slide-pointer children get backing
 * data and a hashed source key, and repeated child ids get per-occurrence keys. The nested
 * SourceContainer holds the filtered sources keyed by collection id and maps every search response
 * back to its source.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Dratanor.Foundation;
using Dratanor.Logging;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Services;
using Grunt.Api.Models;

namespace Dratanor.Oak.Core.Templates;

public sealed class CloudTemplatePointerResolver : ITemplatePointerResolver
{
    /// <summary>
    /// Each batch is awaited in full before the next starts, so at most this many ResolveSlide
    /// calls run at once; 20 slides run as batches 0–7, 8–15 and 16–19.
    /// </summary>
    private const int c_maxConcurrentChildResolutions = 8;
    private readonly ICloudClient _cloudClient;
    private readonly ICloudTemplateService _cloudTemplateService;
    
    public CloudTemplatePointerResolver(ICloudTemplateService cloudTemplateService, ICloudClient cloudClient)
    {
        _cloudTemplateService = cloudTemplateService;
        _cloudClient = cloudClient;
    }

    /// <summary>
    /// Yields nothing unless the template is a cloud presentation whose collection equals this
    /// source's, so only the matching source among those passed in by GetTemplates produces
    /// children.
    /// </summary>
    private async IAsyncEnumerable<ITemplatePointer> GetInsideTemplatesFromCloud(CloudTemplateSource source, ITemplate template)
    {
        if (template.Pointer is not CloudTemplatePointer cloudPointer)
        {
            yield break;
        }

        if (cloudPointer.TemplateType != TemplateType.Presentation)
        {
            yield break;
        }

        if (cloudPointer.Source is not CloudTemplateSource cloudSource)
        {
            yield break;
        }

        if (cloudSource.CollectionId != source.CollectionId)
        {
            yield break;
        }

        var payload = await _cloudTemplateService
            .DownloadSlideDeckTemplateAsync(cloudSource.CollectionId, cloudPointer.TemplateId);

        // Materialized once so the slides can be scanned for duplicates and then indexed by batch
        // position.
        var slides = payload.Data.Slides.ToArray();
        // Filled in a full pass before any yield, so the first occurrence of a repeated id is
        // marked as well as the later ones.
        var duplicateChildIds = new HashSet<string>(StringComparer.Ordinal);
        var seenChildIds = new HashSet<string>(StringComparer.Ordinal);
        foreach (var childSlide in slides)
        {
            if (!seenChildIds.Add(childSlide.TemplateId))
            {
                duplicateChildIds.Add(childSlide.TemplateId);
            }
        }

        for (var batchStart = 0; batchStart < slides.Length; batchStart += c_maxConcurrentChildResolutions)
        {
            var slideBatch = slides.Skip(batchStart).Take(c_maxConcurrentChildResolutions).ToArray();
            // Task.WhenAll keeps input order, so childResults[i] belongs to slideBatch[i]; an
            // exception from GetTemplateAsync faults the batch and ends the enumeration.
            var childResults = await Task.WhenAll(slideBatch.Select(slide => ResolveSlide(cloudSource.CollectionId, slide.TemplateId))).ConfigureAwait(false);

            for (var itemIndex = 0; itemIndex < slideBatch.Length; itemIndex++)
            {
                // Position in the whole deck, not the batch: batchStart 8 and itemIndex 2 give 10.
                var presentationSlideIndex = batchStart + itemIndex;
                var slide = slideBatch[itemIndex];
                var (childTemplate, slidePointerPayload) = childResults[itemIndex];
                var childPointer = SourceContainer.MapPointer(cloudSource, childTemplate);
                // Null when the child is not a slide pointer or its pointer download failed; the
                // backing fields then stay unset.
                if (slidePointerPayload is not null)
                {
                    childPointer = childPointer with
                    {
                        BackingTemplateId = slidePointerPayload.Data.TemplateId,
                        BackingSlideIndex = slidePointerPayload.Data.SlideIndex,
                        BackingSourceKey = CreateBackingSourceKey(
                            cloudSource.CollectionId,
                            payload.BlobId,
                            slidePointerPayload.Data.TemplateId)
                    };
                }

                // Only repeated slide-pointer children are renamed; index 10 becomes "Slide 11",
                // and the occurrence key joins parent id, deck position and slide version so
                // copies stay distinct.
                if (childTemplate.Type == TemplateType.SlidePointer && duplicateChildIds.Contains(slide.TemplateId))
                {
                    // Metadata of any other type is kept as is.
                    var displayName = childPointer.MetaData is BasicTemplateMetaData metaData
                        ? metaData with { DisplayName = $"Slide {presentationSlideIndex + 1}" }
                        : childPointer.MetaData;
                    childPointer = childPointer with
                    {
                        OccurrenceKey = $"{cloudPointer.TemplateId}/{presentationSlideIndex}/{slide.Version}",
                        PresentationSlideIndex = presentationSlideIndex,
                        MetaData = displayName
                    };
                }

                yield return childPointer;
            }
        }
    }

    /// <summary>
    /// The second download happens only for SlidePointer children, so other slides cost one
    /// request.
    /// </summary>
    private async Task<(TemplateResponse Template, CloudTemplateSlidePointerPayload? SlidePointer)> ResolveSlide(
        string collectionId, string templateId)
    {
        var childTemplate = await _cloudClient
            .GetTemplateAsync(collectionId, templateId)
            .ConfigureAwait(false);

        CloudTemplateSlidePointerPayload? slidePointer = childTemplate.Type == TemplateType.SlidePointer
            ? await TryResolveSlidePointer(collectionId, templateId).ConfigureAwait(false)
            : null;

        return (childTemplate, slidePointer);
    }

    /// <summary>
    /// Any exception is logged and turned into null, so one unreadable pointer leaves its child
    /// unenriched instead of failing the deck.
    /// </summary>
    private async Task<CloudTemplateSlidePointerPayload?> TryResolveSlidePointer(string collectionId, string templateId)
    {
        try
        {
            return await _cloudTemplateService.DownloadSlidePointerTemplateAsync(collectionId, templateId)
                .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
            return null;
        }
    }

    /// <summary>
    /// Deterministic: the same collection, deck blob and backing template give the same key, while
    /// a new deck blob id gives a new one. Only the first 24 of the 64 hex characters are kept.
    /// </summary>
    private static string CreateBackingSourceKey(string collectionId, string deckBlobId, string backingTemplateId)
    {
        var identity = $"{collectionId}|{deckBlobId}|{backingTemplateId}";
        var hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(identity)));
        return $"cloud-deck-{hash[..24]}";
    }

    /// <summary>
    /// Passes a pointer only when every bit of its type's flag is set in the filter; Mask and
    /// LinkedMask both map to Object.
    /// </summary>
    private static bool LocalFilterStandin(ITemplatePointer pointer, TemplateFilter filter)
    {
        var pointerFilterFlag = pointer.TemplateType switch
        {
            TemplateType.Presentation => TemplateFilterType.Presentation,
            TemplateType.Slide => TemplateFilterType.Slide,
            TemplateType.Mask => TemplateFilterType.Object,
            TemplateType.LinkedMask => TemplateFilterType.Object,
            TemplateType.Image => TemplateFilterType.Image,
            _ => TemplateFilterType.None
        };

        return (filter.FilterType & pointerFilterFlag) == pointerFilterFlag;
    }

    /// <summary>
    /// Paired with MapTemplateSortOrder: UpdatedDescending becomes UpdatedAt plus Descending. An
    /// unknown value throws before any search request is made.
    /// </summary>
    private static TemplateSortField MapTemplateSortField(TemplateSortingFunction sortingFunction)
    {
        return sortingFunction switch
        {
            TemplateSortingFunction.NameAscending => TemplateSortField.Name,
            TemplateSortingFunction.UpdatedAscending => TemplateSortField.UpdatedAt,
            TemplateSortingFunction.UpdatedDescending => TemplateSortField.UpdatedAt,
            TemplateSortingFunction.Relevance => TemplateSortField.Relevance,
            _ => throw new InvalidEnumArgumentException(nameof(sortingFunction), (int)sortingFunction,
                typeof(TemplateSortingFunction))
        };
    }
    
    private static TemplateSortOrder MapTemplateSortOrder(TemplateSortingFunction sortingFunction)
    {
        return sortingFunction switch
        {
            TemplateSortingFunction.NameAscending => TemplateSortOrder.Ascending,
            TemplateSortingFunction.UpdatedAscending => TemplateSortOrder.Ascending,
            TemplateSortingFunction.UpdatedDescending => TemplateSortOrder.Descending,
            TemplateSortingFunction.Relevance => TemplateSortOrder.Descending,
            _ => throw new InvalidEnumArgumentException(nameof(sortingFunction), (int)sortingFunction,
                typeof(TemplateSortingFunction))
        };
    }

    public bool CanHandle(ITemplateSource templateSource)
    {
        return templateSource is CloudTemplateSource;
    }

    /// <summary>
    /// Checks run in order: OnlyLocal true returns nothing, an isolated template skips owner and
    /// crate filtering and the search, and only otherwise is a search run.
    /// </summary>
    public MergedTemplatePointerContainer GetTemplates(FunctionalList<ITemplateSource> sources, TemplateFilter filter)
    {
        // A null or false OnlyLocal falls through to the cloud paths.
        if (filter.OnlyLocal.HasValue)
        {
            if (filter.OnlyLocal.Value)
            {
                return MergedTemplatePointerContainer.Empty;
            }
        }

        if (filter.IsolatedTemplate is not null)
        {
            var filteredIsolated = sources
                .OfType<CloudTemplateSource>()
                .Select(x => GetInsideTemplatesFromCloud(x, filter.IsolatedTemplate))
                .ToAsyncEnumerable()
                .SelectMany(x => x);

            // Crate keys come from every cloud source passed in, not from a filtered set.
            return new MergedTemplatePointerContainer(
                sources.OfType<CloudTemplateSource>().Select(x => x.CrateKey).ToArray(),
                filteredIsolated);
        }

        var sourceContainer = new SourceContainer(sources, filter);
        var collectionIds = sourceContainer.GetCollectionIds();
        
        // With no collection left after filtering, no search request is issued.
        if (collectionIds.IsEmpty())
        {
            return MergedTemplatePointerContainer.Empty;
        }

        // Lazy pipeline: responses whose collection is not among the filtered sources map to null
        // and are dropped, and the type filter is applied locally to what the search returns.
        var result = _cloudClient
            .SearchTemplatesAsync(collectionIds, filter.SearchTerm, MapTemplateSortField(filter.SortingFunction),
                MapTemplateSortOrder(filter.SortingFunction))
            .Select(x => sourceContainer.MapPointer(x))
            .Where(x => x is not null)
            .Select(x => x!)
            .Where(x => LocalFilterStandin(x, filter));

        return new MergedTemplatePointerContainer(collectionIds.Select(x => CloudCrateKey.Create(x)).OfType<ICrateKey>().ToArray(), result);
    }
    
    private class SourceContainer
    {
        /// <summary>
        /// Keyed by CollectionId; ToImmutableDictionary throws if two kept sources share one.
        /// </summary>
        private readonly ImmutableDictionary<string, CloudTemplateSource> _filteredSources;

        public SourceContainer(FunctionalList<ITemplateSource> sources, TemplateFilter filter)
        {
            // An empty OwnerIds or Crates list leaves that dimension unrestricted.
            _filteredSources = sources
                .OfType<CloudTemplateSource>()
                .Where(x => filter.OwnerIds.Length == 0 || filter.OwnerIds.Contains(x.TemplateOwnerId))
                .Where(x => filter.Crates.Length == 0 || filter.Crates.Contains(x.CrateKey))
                .ToImmutableDictionary(x => x.CollectionId);
        }

        public FunctionalList<string> GetCollectionIds()
        {
            return _filteredSources.Values.Select(x => x.CollectionId).ToFunctionalList();
        }
        
        public ITemplatePointer? MapPointer(TemplateResponse template)
        {
            if (!_filteredSources.TryGetValue(template.CollectionId, out var source))
            {
                return null;
            }
            
            return MapPointer(source, template);
        }

        /// <summary>
        /// Static so the isolated-deck path can use it without a container; the trailing null
        /// fields are filled later through with-expressions.
        /// </summary>
        public static CloudTemplatePointer MapPointer(CloudTemplateSource source, TemplateResponse template)
        {
            return new CloudTemplatePointer(source, template.Id, new BasicTemplateMetaData(template.Author, template.Name, template.CreatedAt, template.UpdatedAt, template.UpdatedBy), template.Type, template.Width, template.Height, null, null, null, null, null);
        }
    }
}
