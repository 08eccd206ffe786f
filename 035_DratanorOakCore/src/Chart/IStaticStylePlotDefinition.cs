using Dratanor.Library.Serializable.Renderers;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Commands.AddAxes;
using Dratanor.Oak.Core.Commands.RemoveGrouping;
using Dratanor.Oak.Core.Localization;
using Dratanor.Oak.Core.Localization.References;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.Enumerators;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.TextBoxOptions;
using Dratanor.Oak.Core.Modification.Modifiers.Utility;
using Dratanor.Oak.Core.Modification.References;
using Dratanor.Oak.Core.Modification.Report;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Compound;
using Dratanor.Oak.Core.SyntaxStructure.Orchestration.Initialization;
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
