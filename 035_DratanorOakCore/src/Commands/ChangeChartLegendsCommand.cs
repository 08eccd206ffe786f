using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Generates the legend of a chart's plot definition, or deletes it.
/// </summary>
public sealed record ChangeChartLegendsCommand(PageObjectKey PageObjectKey, PlotDefinitionKey PlotDefinitionKey, bool Delete);
