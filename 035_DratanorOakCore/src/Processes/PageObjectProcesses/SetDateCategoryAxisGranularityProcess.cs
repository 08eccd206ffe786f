/*
 * Sets the category-axis granularity of a plot to the value given to the constructor. Plots
 * without a category axis are returned as they are. Automatic axis settings are first converted to
 * date settings. Any other non-date settings are returned unchanged.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetDateCategoryAxisGranularityProcess(IDateCategoryAxisGranularity granularity)
    : IProcess<IPlotDefinition, IPlotDefinition>
{
    public IDateCategoryAxisGranularity Granularity { get; } = granularity;

    private ICategoryAxisSettings Resolve(ICategoryAxisSettings input)
    {
        if (input is AutomaticCategoryAxisSettings automaticSettings)
        {
            input = automaticSettings.ToDateCategoryAxisSettings();
        }

        if (input is not DateCategoryAxisSettings dateSettings)
        {
            return input;
        }

        // A record copy with only Granularity replaced, so the input settings object is left as it
        // was and every other date setting is kept.
        return dateSettings with
        {
            Granularity = Granularity
        };
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        if (input is not IPlotDefinitionWithCategoryAxis plotWithAxis)
        {
            return input;
        }
        // The resolved settings go through the plot's WithCategoryAxis, so the result is whatever
        // plot that method builds.
        return Resolve(plotWithAxis.CategoryAxis)
            .Pipe(plotWithAxis.WithCategoryAxis);
    }
}
