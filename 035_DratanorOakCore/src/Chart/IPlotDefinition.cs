using System.Collections.Immutable;
using Dratanor.Commons;
using Dratanor.Commons.Chromatics.Colors;
using Dratanor.Commons.Diagnostics.Attributes;
using Dratanor.Commons.Reourcing.Exceptions;
using Dratanor.Commons.Reourcing.Texts;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Charts;
using Dratanor.Library.Extensions;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.Charts;
using Dratanor.Library.Serializable.Common.Settings;
using Dratanor.Library.Serializable.GenericShapes;
using Dratanor.Library.Serializable.Logging;
using Dratanor.Library.Serializable.Renderers;
using Dratanor.Oak.Core.Attributes;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Commands.AddAxes;
using Dratanor.Oak.Core.Commands.Export.AdaptResolution;
using Dratanor.Oak.Core.Commands.Generation1.Settings;
using Dratanor.Oak.Core.Commands.Gridlines;
using Dratanor.Oak.Core.Commands.Injection;
using Dratanor.Oak.Core.Commands.Magnification.MagnificationMethodOverride;
using Dratanor.Oak.Core.Commands.Orientate;
using Dratanor.Oak.Core.Commands.PlotMetaData;
using Dratanor.Oak.Core.Commands.Recategorize;
using Dratanor.Oak.Core.Commands.RemoveChartAreaPadding;
using Dratanor.Oak.Core.Commands.RemoveGrouping;
using Dratanor.Oak.Core.Commands.RenameLabels;
using Dratanor.Oak.Core.Commands.TotalLabels;
using Dratanor.Oak.Core.Data.Clone;
using Dratanor.Oak.Core.Data.UndoableCommands.Infrastructure;
using Dratanor.Oak.Core.DataConnections.Attributes;
using Dratanor.Oak.Core.DocumentModel.Internals;
using Dratanor.Oak.Core.Equality;
using Dratanor.Oak.Core.Localization;
using Dratanor.Oak.Core.Localization.Currency;
using Dratanor.Oak.Core.Localization.Language;
using Dratanor.Oak.Core.Localization.References;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.Enumerators;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.FillStyleOptions;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.GenericShapes.Options;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.Localization;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.TextBoxOptions;
using Dratanor.Oak.Core.Modification.Modifiers.Utility;
using Dratanor.Oak.Core.Modification.Preferences;
using Dratanor.Oak.Core.Modification.References;
using Dratanor.Oak.Core.Modification.Report;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.LabelPlacement.Options;
using Dratanor.Oak.Core.SyntaxStructure.Compound;
using Dratanor.Oak.Core.SyntaxStructure.Orchestration;
using Dratanor.Oak.Core.SyntaxStructure.Orchestration.Initialization;
using Dratanor.Oak.Core.SyntaxStructure.Orchestration.Inspecting;
using Dratanor.Oak.Core.SyntaxStructure.Positioning;
using Dratanor.Oak.Core.SyntaxStructure.Positioning.SubdivisionStrategies;
using Dratanor.Oak.Core.SyntaxStructure.Primitives;
using Dratanor.Oak.Core.SyntaxStructure.Resolvers;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.SyntaxStructure.WithKey;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Templates.Attributes;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes.Options.Fonts;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes.Text;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes.Options;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries.Options.Positions;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries.AuxiliaryTextBoxOptions.Base;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries.Options;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Generation2.Traits.Annotations.LabelPlacement;
using Dratanor.Oak.Core.Modification.Modifiers.Generation2.Traits.Annotations.LabelPlacement.Options;
using Dratanor.Oak.Core.Modification.Modifiers.Generation2.Traits.Annotations;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Marked so that changes to a plot definition change the fingerprint, which is how two otherwise
/// equal documents can be told apart.
/// </summary>
[AffectsFingerprint]
public interface IPlotDefinition : IDataEquatable<IPlotDefinition>, IResourceDependant, IModifiableObject
{
    /// <summary>
    /// Auxiliaries and auxiliary shapes are separate lists and are layered in separate z-order
    /// bands by PlotZOrderOffset.
    /// </summary>
    ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }
    ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }
    Plotting.ChartDirection ChartDirection { get; }
    IColorSchemePointer ColorKey { get; }
    AxisType DefaultAxisType { get; }
    AbstractIcons Icon { get; }
    PlotDefinitionKey Key { get; }
    SeriesStructure Series { get; }

    /// <summary>
    /// When false, ValueAxisSettings is expected to hold no more than one entry.
    /// </summary>
    bool SupportsMultipleAxis { get; }

    /// <summary>
    /// One entry per value axis; an empty array leaves the plot with no value axis settings of its
    /// own.
    /// </summary>
    ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

    /// <summary>
    /// The array replaces the existing auxiliaries as a whole; it is not merged with them.
    /// </summary>
    IPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries);

    IPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes);

    IPlotDefinition WithColorKey(IColorSchemePointer colorKey);

    /// <summary>
    /// Changing the key makes the copy a distinct plot, so any reference held by the old key no
    /// longer points to it.
    /// </summary>
    IPlotDefinition WithKey(PlotDefinitionKey key);

    IPlotDefinition WithSeries(SeriesStructure series);

    /// <summary>
    /// Replaces every axis setting at once; pass the full array even when only one axis changes.
    /// </summary>
    IPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings);

    /// <summary>
    /// Applies the syntax of the Plot to the package.
    /// </summary>
    /// <param name="plotConfiguration"> Used for resolving fallback values. </param>
    ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, PlotConfiguration plotConfiguration, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode);
}
