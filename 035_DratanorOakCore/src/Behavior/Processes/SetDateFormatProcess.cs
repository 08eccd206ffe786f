/*
 * Adds a date-format customization for one styling target to a plot definition's static style.
 * Resolve builds the customization from the stored format and target, pushes it onto the existing
 * DateFormat setting, and puts the result back into the style and then into the definition.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class SetDateFormatProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly DateTimeInvariantFormat _format;
    private readonly IStaticCustomizationTarget _target;

    public SetDateFormatProcess(DateTimeInvariantFormat format, IStaticCustomizationTarget target)
    {
        _format = format;
        _target = target;
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        // Definitions without a static style are returned as given.
        if (input is not IStaticStylePlotDefinition plotDefinition)
        {
            return input;
        }

        return new StaticCustomization<DateTimeInvariantFormat>(_target, _format)
               .Pipe(plotDefinition.Style.DateFormat.Push)
               .Pipe(plotDefinition.Style.WithDateFormat)
               .Pipe(plotDefinition.WithStyle);
    }
}
