/*
 * Holds intermediate processing results: a page paired with the results of its page objects, with
 * data equality and lookup by key, and a result pairing a plot definition with a page object
 * result and its warnings.
 */
using Dratanor.Foundation;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.NotificationSystem;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Oak.Core.Processes;

public class PlotDefinitionObserverResult
{
    public PlotDefinitionObserverResult(IPlotDefinition plotDefinition, IPageObjectResult pageObjectResult, ImmutableArray<IPageObjectPlotDefinitionNotification> warnings)
    {
        PlotDefinition = plotDefinition ?? throw new ArgumentNullException(nameof(plotDefinition));
        // Warnings is an ImmutableArray struct, so it is stored without a null check.
        Warnings = warnings;
        PageObjectResult = pageObjectResult ?? throw new ArgumentNullException(nameof(pageObjectResult));
    }

    public IPageObjectResult PageObjectResult { get; }

    public IPlotDefinition PlotDefinition { get; }

    public ImmutableArray<IPageObjectPlotDefinitionNotification> Warnings { get; }
}

public sealed class PageIntermediaryResult : IDataEquatable<PageIntermediaryResult>
{
    public PageIntermediaryResult(Page page, FunctionalList<IPageObjectResult> objects)
    {
        Page = page ?? throw new ArgumentNullException(nameof(page));
        Objects = objects ?? throw new ArgumentNullException(nameof(objects));
    }

    public FunctionalList<IPageObjectResult> Objects { get; }

    public Page Page { get; }

    public bool IsDataEqual(PageIntermediaryResult? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other == null) return false;
        // Pages compare with Equals, and object results are compared element by element through
        // IsSequenceDataEqual.
        return other.Page.Equals(Page) && other.Objects.IsSequenceDataEqual(Objects);
    }

    public bool TryGetPageObject(PageObjectKey key, [NotNullWhen(true)] out IPageObjectResult? pageObject)
    {
        // A linear scan returns the first result whose page object key matches; when keys are
        // duplicated, later matches are never returned.
        foreach (var item in Objects)
        {
            if (item.PageObject.Key == key)
            {
                pageObject = item;
                return true;
            }
        }

        pageObject = null;
        return false;
    }
}
