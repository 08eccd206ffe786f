/*
 * Declares what every plot definition exposes: its key, series structure, chart direction, color
 * scheme, icon, default axis type, value axis settings, auxiliaries and auxiliary shapes. Each
 * replaceable part has a With method, and its result is the definition to keep using. Apply is the
 * step that turns a definition into syntax: it takes a package and returns one, with
 * PlotConfiguration supplying fallback values.
 */
using System.Collections.Immutable;
using Dratanor.Commons;
using Dratanor.Data.Infrastructure;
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
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;

namespace Dratanor.Oak.Core.Chart;

[AffectsFingerprint]
public interface IPlotDefinition : IDataEquatable<IPlotDefinition>, IResourceDependant, IModifiableObject
{
    ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }
    ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }
    Plotting.ChartDirection ChartDirection { get; }
    IColorSchemePointer ColorKey { get; }
    AxisType DefaultAxisType { get; }
    AbstractIcons Icon { get; }
    PlotDefinitionKey Key { get; }
    SeriesStructure Series { get; }

    bool SupportsMultipleAxis { get; }

    /// <summary>
    /// An array, so one definition can carry settings for more than one value axis;
    /// SupportsMultipleAxis is a separate flag beside it.
    /// </summary>
    ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

    /// <summary>
    /// Each With method returns the plain IPlotDefinition type, so a caller holding a narrower
    /// interface such as IStandardPlotDefinition must cast the result to keep that view.
    /// </summary>
    IPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries);

    IPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes);

    IPlotDefinition WithColorKey(IColorSchemePointer colorKey);

    IPlotDefinition WithKey(PlotDefinitionKey key);

    IPlotDefinition WithSeries(SeriesStructure series);

    IPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings);

    /// <summary>
    /// Applies the syntax of the Plot to the package.
    /// </summary>
    /// <param name="plotConfiguration"> Used for resolving fallback values. </param>
    ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, PlotConfiguration plotConfiguration, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode);
}
