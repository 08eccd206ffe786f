/*
 * Immutable request to set a plot label's text. It pairs a text operation with the customization
 * target that picks the label and with the key of the plot definition.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Foundation;
using Dratanor.Data;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetPlotLabelTextCommand(TextContentSetOperation data, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
{
    public TextContentSetOperation Data { get; } = data;
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;
    public IStaticCustomizationTarget Target { get; } = target;
}
