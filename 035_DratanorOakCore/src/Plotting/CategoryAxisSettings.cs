/*
 * Immutable settings of a category axis. The constructor takes every value, and each With method
 * returns a full copy with one value replaced. The explicit interface members forward to those
 * methods, so callers going through ICategoryAxisSettings get the same copies. The Create helpers
 * build the default axis, either from explicit distributions or from a plot definition's default
 * and allowed distributions. IsDataEqual compares all nine settings member by member. The nested
 * serializer writes the same nine members under fixed ids.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// The settings of a text category axis: whether it shows, its grid lines, tickmarks, labels,
/// colours and placement, and how points are distributed over each category.
/// </summary>
public sealed class CategoryAxisSettings : ICategoryAxisSettings, IDataEquatable<ICategoryAxisSettings>, IAutomaticCategoryAxisVariant
{
    /// <summary>
    /// Gray (80, 80, 80), the default label and line colour.
    /// </summary>
    public static readonly Color s_color = Color.FromRgb(80, 80, 80);

    /// <summary>
    /// Calls ColorPointer.FromColor with the grey on every read; nothing is cached in this class.
    /// </summary>
    internal static IColorPointer DefaultColor => ColorPointer.FromColor(s_color);

    public CategoryAxisSettings(bool showAxis, GridLines gridLines, PointDistribution availablePointDistributions,
        ModableValue<PointDistribution> pointDistribution, TickmarkPosition tickmarkPosition, bool showLabels,
        ModableValue<IColorPointer> labelColor, ModableValue<IColorPointer, LinkedColorMode> lineColor, AxisPlacement placement)
    {
        ShowAxis = showAxis;
        // GridLines is the only argument checked for null. IsDataEqual calls GridLines.IsDataEqual
        // without testing for null first.
        GridLines = gridLines ?? throw new ArgumentNullException(nameof(gridLines));
        // This value is not checked against PointDistribution, so a chosen distribution outside
        // these flags is stored as given.
        AvailablePointDistributions = availablePointDistributions;
        PointDistribution = pointDistribution;
        TickmarkPosition = tickmarkPosition;
        ShowLabels = showLabels;
        LabelColor = labelColor;
        LineColor = lineColor;
        Placement = placement;
    }

    /// <summary>
    /// The distributions the plot allows, as flags.
    /// </summary>
    public PointDistribution AvailablePointDistributions { get; }

    public GridLines GridLines { get; }

    public ModableValue<IColorPointer> LabelColor { get; }

    public ModableValue<IColorPointer, LinkedColorMode> LineColor { get; }

    public AxisPlacement Placement { get; }

    /// <summary>
    /// Automatic until chosen; an automatic distribution follows the plot's default.
    /// </summary>
    public ModableValue<PointDistribution> PointDistribution { get; }

    public bool ShowAxis { get; }

    public bool ShowLabels { get; }

    public TickmarkPosition TickmarkPosition { get; }

    /// <summary>
    /// A shown axis with labels, outside tickmarks, no grid lines and grey inherited colours.
    /// </summary>
    public static CategoryAxisSettings Create(PointDistribution defaultPointDistribution = Plotting.PointDistribution.Center,
        PointDistribution availablePointDistributions = Plotting.PointDistribution.Center, AxisPlacement placement = AxisPlacement.Origo,
        bool showAxis = true)
        => new(showAxis,
            GridLines.Invisible,
            availablePointDistributions,
            ModableValue<PointDistribution>.Automatic(defaultPointDistribution),
            TickmarkPosition.Outside,
            true,
            ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(s_color)),
            ModableValue<IColorPointer, LinkedColorMode>.Create(ColorPointer.FromColor(s_color), LinkedColorMode.Inherit),
            placement);

    /// <summary>
    /// The distributions of the plot: its default and the ones it allows.
    /// </summary>
    public static CategoryAxisSettings Create(IPlotDefinitionWithCategoryAxis plotDefinition, bool showAxis)
        => Create(plotDefinition.DefaultPointDistribution, plotDefinition.AvailablePointDistributions, AxisPlacement.Origo, showAxis);

    public bool IsDataEqual(ICategoryAxisSettings other)
    {
        // Comparing an instance with itself returns true without looking at any member.
        if (ReferenceEquals(this, other))
            return true;

        // Any other ICategoryAxisSettings implementation, or null, fails the type pattern and
        // gives false. Otherwise all nine members must match: GridLines, PointDistribution and
        // both colours through their own IsDataEqual, and the flags, enums and booleans through
        // ==.
        return other is CategoryAxisSettings settings &&
            ShowAxis == settings.ShowAxis &&
            GridLines.IsDataEqual(settings.GridLines) &&
            AvailablePointDistributions == settings.AvailablePointDistributions &&
            PointDistribution.IsDataEqual(settings.PointDistribution) &&
            TickmarkPosition == settings.TickmarkPosition &&
            ShowLabels == settings.ShowLabels &&
            LabelColor.IsDataEqual(settings.LabelColor) &&
            LineColor.IsDataEqual(settings.LineColor) &&
            Placement == settings.Placement;
    }

    /// <summary>
    /// Each With method passes all nine values to the constructor and swaps one. A new setting must
    /// therefore be added to every one of these calls, to IsDataEqual, to the interface forwarders
    /// and to the serializer.
    /// </summary>
    public CategoryAxisSettings WithGridLines(GridLines gridLines)
        => new(ShowAxis, gridLines, AvailablePointDistributions, PointDistribution, TickmarkPosition, ShowLabels, LabelColor, LineColor, Placement);

    public CategoryAxisSettings WithLabelColor(ModableValue<IColorPointer> labelColor)
        => new(ShowAxis, GridLines, AvailablePointDistributions, PointDistribution, TickmarkPosition, ShowLabels, labelColor, LineColor, Placement);

    public CategoryAxisSettings WithLineColor(ModableValue<IColorPointer, LinkedColorMode> lineColor)
        => new(ShowAxis, GridLines, AvailablePointDistributions, PointDistribution, TickmarkPosition, ShowLabels, LabelColor, lineColor, Placement);

    public CategoryAxisSettings WithPlacement(AxisPlacement placement)
        => new(ShowAxis, GridLines, AvailablePointDistributions, PointDistribution, TickmarkPosition, ShowLabels, LabelColor, LineColor, placement);

    public CategoryAxisSettings WithPointDistribution(ModableValue<PointDistribution> pointDistribution)
        => new(ShowAxis, GridLines, AvailablePointDistributions, pointDistribution, TickmarkPosition, ShowLabels, LabelColor, LineColor, Placement);

    public CategoryAxisSettings WithShowAxis(bool showAxis)
        => new(showAxis, GridLines, AvailablePointDistributions, PointDistribution, TickmarkPosition, ShowLabels, LabelColor, LineColor, Placement);

    public CategoryAxisSettings WithShowLabels(bool showLabels)
        => new(ShowAxis, GridLines, AvailablePointDistributions, PointDistribution, TickmarkPosition, showLabels, LabelColor, LineColor, Placement);

    public CategoryAxisSettings WithTickmarkPosition(TickmarkPosition tickmarkPosition)
        => new(ShowAxis, GridLines, AvailablePointDistributions, PointDistribution, tickmarkPosition, ShowLabels, LabelColor, LineColor, Placement);

    /// <summary>
    /// The explicit interface members forward to the public With methods, so both routes return a
    /// CategoryAxisSettings.
    /// </summary>
    ICategoryAxisSettings ICategoryAxisSettings.WithLabelColor(ModableValue<IColorPointer> labelColor) => WithLabelColor(labelColor);

    ICategoryAxisSettings ICategoryAxisSettings.WithLineColor(ModableValue<IColorPointer, LinkedColorMode> lineColor) => WithLineColor(lineColor);

    ICategoryAxisSettings ICategoryAxisSettings.WithPlacement(AxisPlacement placement) => WithPlacement(placement);

    ICategoryAxisSettings ICategoryAxisSettings.WithShowAxis(bool showAxis) => WithShowAxis(showAxis);

    ICategoryAxisSettings ICategoryAxisSettings.WithShowLabels(bool showLabels) => WithShowLabels(showLabels);

    ICategoryAxisSettings ICategoryAxisSettings.WithTickmarkPosition(TickmarkPosition tickmarkPosition) => WithTickmarkPosition(tickmarkPosition);

    /// <summary>
    /// Saved data refers to members by the ids 0 to 8; keep them fixed.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<CategoryAxisSettings>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Ids 0 to 8 follow the constructor's parameter order, from ShowAxis through
            // Placement.
            RegisterMember<bool>(0, nameof(ShowAxis));
            RegisterMember<GridLines>(1, nameof(GridLines));
            RegisterMember<PointDistribution>(2, nameof(AvailablePointDistributions));
            // AvailablePointDistributions and PointDistribution both hold PointDistribution data,
            // the second wrapped in ModableValue, so their ids must stay distinct.
            RegisterMember<ModableValue<PointDistribution>>(3, nameof(PointDistribution));
            RegisterMember<TickmarkPosition>(4, nameof(TickmarkPosition));
            RegisterMember<bool>(5, nameof(ShowLabels));
            RegisterMember<ModableValue<IColorPointer>>(6, nameof(LabelColor));
            RegisterMember<ModableValue<IColorPointer, LinkedColorMode>>(7, nameof(LineColor));
            RegisterMember<AxisPlacement>(8, nameof(Placement));
        }
    }
}
