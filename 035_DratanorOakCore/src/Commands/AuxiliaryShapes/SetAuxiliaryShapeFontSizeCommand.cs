namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;

/// <summary>
///     Sets the font size for the given target.
/// </summary>
/// <param name="size"> The font size to set. </param>
/// <param name="plotDefinitionKey"> The plot definition key. </param>
/// <param name="target"> The target. </param>
public sealed class SetAuxiliaryShapeFontSizeCommand(
    double size,
    PlotDefinitionKey plotDefinitionKey,
    IStaticCustomizationTarget target)
{
    /// <summary>
    /// No range check here; any double is stored as given.
    /// </summary>
    public double Size { get; } = size;

    /// <summary>
    /// The constructor order is size, key, target.
    /// </summary>
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;

    public IStaticCustomizationTarget Target { get; } = target;
}
