using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Defines a plot whose style is determined by a StaticPlotStyle.
/// </summary>
public interface IStaticStylePlotDefinition : IPlotDefinition
{
    /// <summary>
    /// The style fixes the appearance of the plot; changing it goes through WithStyle, which
    /// returns a new definition.
    /// </summary>
    StaticPlotStyle Style { get; }
    IStaticStylePlotDefinition WithStyle(StaticPlotStyle style);
}
