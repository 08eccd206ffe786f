/*
 * Pins the minimum and/or maximum of a plot's date category axis to fixed dates. Plots without a
 * category axis, and non-date settings other than automatic ones, pass through unchanged.
 * Automatic settings are converted to date settings first.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetDateCategoryAxisRangeProcess(DateTime? minValue, DateTime? maxValue)
    : IProcess<IPlotDefinition, IPlotDefinition>
{
    public DateTime? MaxValue { get; } = maxValue;

    public DateTime? MinValue { get; } = minValue;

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

        // Each bound is applied on its own. A null bound leaves that end of the axis as it was, so
        // passing null for both still converts automatic settings to date settings without pinning
        // anything.
        if (MinValue.HasValue)
        {
            dateSettings = dateSettings with
            {
                MinValue = ModableValue<DateTime, AxisValueMode>.Create(MinValue.Value, AxisValueMode.Manual)
            };
        }

        if (MaxValue.HasValue)
        {
            dateSettings = dateSettings with
            {
                MaxValue = ModableValue<DateTime, AxisValueMode>.Create(MaxValue.Value, AxisValueMode.Manual)
            };
        }

        return dateSettings;
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        if (input is not IPlotDefinitionWithCategoryAxis plotWithAxis)
        {
            return input;
        }
        return Resolve(plotWithAxis.CategoryAxis)
            .Pipe(plotWithAxis.WithCategoryAxis);
    }
}
