/*
 * Extends the static-style plot contract with queries about a standard plot: which gridlines it
 * supports, which PlotKind a series maps to and which series label types it offers. ApplyPlot adds
 * plot and series syntax to a package. Unlike IPlotDefinition.Apply, it takes a
 * PlotDefinitionProducer and a GeneratedPlot, so it needs a plot that generation has already
 * produced.
 */
using static Dratanor.Oak.Core.Chart.Modules.PlotGenerationModule;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Commons;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Data.Extensions;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Chart;

[AffectsFingerprint]
public interface IStandardPlotDefinition : IStaticStylePlotDefinition
{
    PlotDefinitionGridlineSupport GetGridlineSupport();

    /// <summary>
    /// The kind is resolved per series from that series' settings rather than fixed for the whole
    /// definition.
    /// </summary>
    PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings);
    IEnumerable<SeriesLabelType> GetSeriesLabelTypes();

    /// <summary>
    /// Apply syntax for plot and series.
    /// </summary>
    ISyntaxPackage ApplyPlot(ISyntaxPackage package,
        PlotDefinitionProducer producer,
        ISyntaxNodeSelector nodeSelector,
        GeneratedPlot plot,
        InjectionMode injectionMode,
        PlotConfiguration plotConfiguration);
}
