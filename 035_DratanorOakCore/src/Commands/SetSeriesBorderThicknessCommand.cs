/*
 * Carries a border thickness, a styling target and a plot definition key to its handler.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetSeriesBorderThicknessCommand(double thickness, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
{
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;
    public IStaticCustomizationTarget Target { get; } = target ?? throw new ArgumentNullException(nameof(target));
    /// <summary>
    /// Any double passes; construction fails only on a null target.
    /// </summary>
    public double Thickness { get; } = thickness;
}
