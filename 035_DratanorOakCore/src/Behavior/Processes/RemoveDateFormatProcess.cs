/*
 * Strips the date-format customization tied to one styling target out of a plot definition's
 * static style.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.Processes;

public class RemoveDateFormatProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
	private readonly IStaticCustomizationTarget _target;

	public RemoveDateFormatProcess(IStaticCustomizationTarget target)
	{
		_target = target;
	}

	public IPlotDefinition Resolve(IPlotDefinition input)
	{
		// Plot definitions without a static style have no date format to prune, so they come back
		// as given.
		if (input is not IStaticStylePlotDefinition plotDefinition)
		{
			return input;
		}

		return plotDefinition.Style.DateFormat
							 .Prune(_target)
							 .Pipe(plotDefinition.Style.WithDateFormat)
							 .Pipe(plotDefinition.WithStyle);
	}
}
