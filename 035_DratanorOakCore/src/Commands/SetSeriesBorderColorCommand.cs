/*
 * Holds the data for changing a series border color: the color pointer, the styling target and the
 * plot definition key.
 */
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetSeriesBorderColorCommand
{
	public SetSeriesBorderColorCommand(
		IColorPointer color,
		IStaticCustomizationTarget target,
		PlotDefinitionKey plotDefinitionKey)
	{
		// Color and target are required and throw ArgumentNullException when null, while the key
		// is stored without a check.
		Color = color ?? throw new ArgumentNullException(nameof(color));
		Target = target ?? throw new ArgumentNullException(nameof(target));
		PlotDefinitionKey = plotDefinitionKey;
	}

	public IColorPointer Color { get; }

	public PlotDefinitionKey PlotDefinitionKey { get; }

	public IStaticCustomizationTarget Target { get; }
}
