/*
 * Adjusts where the full series labels of one plot definition sit, based on which value axes are
 * visible in the laid-out result. Resolve visits every plot definition in a ProjectResult. For the
 * matching static-style plot on a plot page object, it reads near and far axis visibility and the
 * current full series label placement, then picks a new placement through ResolveLabelPlacement.
 * When the labels are to be deleted and no plot reference object points at this plot, a chart
 * legend is created and added to the remembered page in a second pass over the Project.
 */
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Extensions;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class RepositionSeriesLabelProcess : IProcess<ProjectResult, Project>
{
    public PlotDefinitionKey PlotDefinitionKey { get; }

    public RepositionSeriesLabelProcess(PlotDefinitionKey plotDefinitionKey)
    {
        PlotDefinitionKey = plotDefinitionKey;
    }

    /// <summary>
    /// The legend gets a fresh unique key, refers to this plot, takes its custom position from
    /// GenerateBounds and copies the page object's localization info.
    /// </summary>
    private ChartLegendObject CreateChartLegendObject(IPageObject pageObject)
    {
        var bounds = GenerateBounds(pageObject);
        return ChartLegendObject.Create(PageObjectKey.CreateUnique(), PlotDefinitionKey, CustomPositionDefinition.Create(bounds), pageObject.LocalizationInfo);
    }

    /// <summary>
    /// Takes the first LabelPlacement customization that targets full series labels. The flag is
    /// true only if some Visibility customization on that same target is true, so a placement that
    /// exists but is hidden counts as absent.
    /// </summary>
    private static (bool HasSeriesLabelPlacement, ILabelPlacement LabelPlacement) FullSeriesLabelPlacement(
        PlotDefinitionResult pdr)
    {
        if (pdr.PlotDefinition is not IStaticStylePlotDefinition staticStylePlotDefinition)
        {
            return (false, LabelPlacementNone.Instance);
        }

        var seriesLabelPlacement = staticStylePlotDefinition.Style.LabelPlacement.Customizations
            .Where(x => x.Target is SeriesLabelOfTypeCustomizationTarget { Type: SeriesLabelType.Full })
            .FirstOrDefault();

        if (seriesLabelPlacement == null)
        {
            return (false, LabelPlacementNone.Instance);
        }

        return (staticStylePlotDefinition.Style.Visibility.Customizations
            .Where(x => x.Target.Equals(seriesLabelPlacement.Target))
            .Any(x => x.Value), seriesLabelPlacement.Value);
    }

    /// <summary>
    /// Places a fixed-size box at the page object's right edge, offset from the vertical middle of
    /// its bounds. Page objects whose position is not an IBoundsDefinition get the box at the
    /// origin.
    /// </summary>
    private Rectangle GenerateBounds(IPageObject pageObject)
    {
        const int width = 200;
        const int height = 100;

        if (pageObject.Position is IBoundsDefinition boundsDefinition)
        {
            double top = boundsDefinition.Bounds.Top + (boundsDefinition.Bounds.Height / 2.0) - (width / 2.0f);
            return new Rectangle(boundsDefinition.Bounds.Right, top, height, width);
        }

        return new Rectangle(0, 0, height, width);
    }

    private static (bool HasNear, bool HasFar) GetAxisInfo(IPlotPageObjectResult pageObjectResult, PlotDefinitionResult plotDefinitionResult)
    {
        bool hasNear = false;
        bool hasFar = false;
        var package = pageObjectResult.Package;

        // Left and Bottom axes count as near, and every other position counts as far; visibility
        // comes from the result package, not from the settings.
        foreach (var valueAxisSettings in plotDefinitionResult.PlotDefinition.ValueAxisSettings)
        {
            if (valueAxisSettings.Position is Position.Left or Position.Bottom)
            {
                hasNear = package.IsValueAxisVisible(valueAxisSettings.Key);
            }
            else
            {
                hasFar = package.IsValueAxisVisible(valueAxisSettings.Key);
            }
        }

        return (hasNear, hasFar);
    }

    /// <summary>
    /// Returns true when any object on any page is a plot reference whose reference key equals
    /// PlotDefinitionKey. Resolve uses this to avoid adding a second legend.
    /// </summary>
    private bool HasLegendObject(ProjectResult projectResult)
    {
        foreach (var pageResult in projectResult.Document.Pages)
        {
            foreach (var pageObjectResult in pageResult.Objects)
            {
                if (pageObjectResult is IPlotReferencePageObjectResult plotReferencePageObject &&
                    plotReferencePageObject.PlotDefinitionReferenceKey == PlotDefinitionKey)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private bool IsAreaType(IStaticStylePlotDefinition staticStylePlotDefinition)
    {
        return staticStylePlotDefinition is StackedAreaPlotDefinition || staticStylePlotDefinition is Stacked100AreaPlotDefinition;
    }

    /// <summary>
    /// A None placement only pushes a false visibility for the target. Any other placement pushes
    /// the placement and then a true visibility.
    /// </summary>
    private IStaticStylePlotDefinition PushNewLabelPlacement(IStaticStylePlotDefinition staticStylePlotDefinition, IStaticCustomizationTarget target,
        ILabelPlacement labelPlacement)
    {
        if (labelPlacement is LabelPlacementNone)
        {
            return staticStylePlotDefinition.Style.Visibility.Push(new StaticCustomization<bool>(target, false))
                .Pipe(staticStylePlotDefinition.Style.WithVisibility)
                .Pipe(staticStylePlotDefinition.WithStyle);
        }

        staticStylePlotDefinition = new StaticCustomization<ILabelPlacement>(target, labelPlacement)
            .Pipe(staticStylePlotDefinition.Style.LabelPlacement.Push)
            .Pipe(staticStylePlotDefinition.Style.WithLabelPlacement)
            .Pipe(staticStylePlotDefinition.WithStyle);

        // Style is read again from the definition returned by the previous statement, so the
        // visibility push builds on the new label placement instead of discarding it.
        staticStylePlotDefinition = new StaticCustomization<bool>(target, true)
            .Pipe(staticStylePlotDefinition.Style.Visibility.Push)
            .Pipe(staticStylePlotDefinition.Style.WithVisibility)
            .Pipe(staticStylePlotDefinition.WithStyle);

        return staticStylePlotDefinition;
    }

    /// <summary>
    /// Only None and SeriesOutside placements are reconsidered. Any other placement returns null,
    /// which means the current placement is kept.
    /// </summary>
    private (ILabelPlacement?, bool ShouldDeleteLabel) ResolveLabelPlacement(ILabelPlacement seriesLabelPlacement, bool nearVisible, bool farVisible, bool isAreaType)
    {
        if (seriesLabelPlacement is LabelPlacementNone or LabelPlacementSeriesOutside)
        {
            // For example, near hidden and far visible puts labels on the near side. No visible
            // axes on a chart that is not an area chart also gives Near.
            if ((!nearVisible && !farVisible && !isAreaType) || (!nearVisible && farVisible))
            {
                return (LabelPlacementSeriesOutside.Near, false);
            }

            // Near visible and far hidden gives Far. With no visible axes, an area chart gives Far
            // instead.
            if (((!nearVisible && !farVisible) && isAreaType) || (nearVisible && !farVisible))
            {
                return (LabelPlacementSeriesOutside.Far, false);
            }

            if (nearVisible && farVisible && isAreaType)
            {
                return (LabelPlacementSeriesAutomatic.Instance, false);
            }

            // With both axes visible on a non-area chart, a SeriesOutside placement becomes None
            // and the label is marked for deletion. A None placement in that case falls through to
            // the null result below and stays as it is.
            if (nearVisible && farVisible && !isAreaType && seriesLabelPlacement is not LabelPlacementNone)
            {
                return (LabelPlacementNone.Instance, true);
            }

        }
        else
        {
            return (null, false);
        }

        return (null, false);
    }

    public Project Resolve(ProjectResult input)
    {
        // Both locals are set inside the visitor callback and read after it; when several
        // definitions match, the values from the last visit are kept.
        PageKey? pageKey = null;
        ChartLegendObject? addChartLegendObject = null;

        var project = ProjectResultVisitorModule.VisitPlotdefinition(input,
            (PageKey pk, PlotDefinitionResult pdr, IPageObjectResult por, IPlotDefinition originalPlotDefinition) =>
            {
                if (pdr.PlotDefinitionKey != PlotDefinitionKey)
                {
                    return originalPlotDefinition;
                }

                if (por is not IPlotPageObjectResult plotObjectResult)
                {
                    return originalPlotDefinition;
                }

                if (originalPlotDefinition is not IStaticStylePlotDefinition staticStylePlotDefinition)
                {
                    return originalPlotDefinition;
                }

                // The page is recorded before the label check, so it is known even when the
                // placement is left unchanged.
                pageKey = pk;

                var (hasNear, hasFar) = GetAxisInfo(plotObjectResult, pdr);
                var (hasSeriesLabelPlacement, labelPlacement) = FullSeriesLabelPlacement(pdr);

                if (!hasSeriesLabelPlacement)
                {
                    return originalPlotDefinition;
                }

                (var overridenLabelPlacement, bool shouldDeleteLabel) =
                    ResolveLabelPlacement(labelPlacement, hasNear, hasFar, IsAreaType(staticStylePlotDefinition));

                // The legend is only built here; it is inserted into a page in the later pass.
                if (shouldDeleteLabel && !HasLegendObject(input))
                {
                    addChartLegendObject = CreateChartLegendObject(por.PageObject);
                }

                if (overridenLabelPlacement is not null)
                {
                    var target = new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full);
                    return PushNewLabelPlacement(staticStylePlotDefinition, target, overridenLabelPlacement);
                }

                return originalPlotDefinition;
            });

        if (addChartLegendObject is null)
        {
            return project;
        }

        if(!pageKey.HasValue)
        {
            return project;
        }

        // The second pass adds the legend only to the page whose key was recorded and returns all
        // other pages untouched.
        project = ProjectVisitorModule.VisitPage(project, (Page page) =>
        {
            if (page.Key != pageKey.Value)
            {
                return page;
            }

            return page.Objects.Add(addChartLegendObject).Pipe(page.WithObjects);
        });

        return project;
    }
}
