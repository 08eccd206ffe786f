/*
 * Makes sure a plot definition has a value axis to show when it has none or one. With no axes, it
 * creates a default axis for the chart direction, gives it a new key from the generator, stores it
 * as the only axis and runs ShowValueAxisProcess on that key. With exactly one axis, it runs that
 * process on the existing axis. With two or more, it returns the input unchanged.
 */
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class AddPrimaryValueAxisProcess(
    IPlotPreferenceConfiguration preferences,
    IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator) : IProcess<IPlotDefinition, IPlotDefinition>
{
    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        var valueAxisCount = input.ValueAxisSettings.Length;

        switch (valueAxisCount)
        {
            case 0:
            {
                var valueAxis = ValueAxisSettings
                    .CreateDefault(input.ChartDirection)
                    .WithKey(valueAxisKeyGenerator.GetNext());

                input = input.WithValueAxisSettings(ImmutableArray.Create(valueAxis));

                return new ShowValueAxisProcess(valueAxis.Key, preferences)
                    .Resolve(input);
            }
            case 1:
                return new ShowValueAxisProcess(input.ValueAxisSettings[0].Key, preferences)
                    .Resolve(input);
            default:
                return input;
        }
    }
}
