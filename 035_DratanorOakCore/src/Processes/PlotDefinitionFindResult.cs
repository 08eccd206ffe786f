/*
 * Pairs a plot definition with a page object key; FindPlotDefinition lookups return it.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes;

public record PlotDefinitionFindResult(PageObjectKey PageObjectKey, IPlotDefinition PlotDefinition);
