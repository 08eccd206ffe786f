/*
 * Turns the category axis settings of a plot definition into a configuration object that a
 * renderer reads. FromPlotDefinition computes the series' category value constraint once, then
 * switches on the runtime type of the settings and copies their fields into the matching
 * configuration class. Four settings types are handled; anything else, including
 * AutomaticCategoryAxisSettings, reaches the default branch and throws NotImplementedException, so
 * automatic settings have to be converted to a concrete type before this call. Automatic is a
 * shared fixed configuration, and the class itself only stores what its constructor receives.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using System;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// Class that prepares an axis, to be rendered by a canvas renderer.
/// </summary>
public sealed class CategoryAxisConfiguration : ICategoryAxisConfiguration
{
    /// <summary>
    /// Automatic settings used when nothing is specified, explicitly.
    /// </summary>
    public static CategoryAxisConfiguration Automatic { get; } = new CategoryAxisConfiguration(
        false,
        new GridLines( false ),
        PointDistribution.Center,
        TickmarkPosition.Outside,
        DataPointerConstraint.NoConstraint,
        false,
        ModableValue<IColorPointer>.Inherit( CategoryAxisSettings.DefaultColor ),
        ModableValue<IColorPointer, LinkedColorMode>.Create( CategoryAxisSettings.DefaultColor,
            LinkedColorMode.Inherit ),
        AxisPlacement.Origo );

    /// <summary>
    /// Create a category axis configuration from a plot definition.
    /// </summary>
    /// <param name="plotDefinition">The plot definition with the category axis.</param>
    /// <param name="defaultPointDistribution">The default point distribution.</param>
    /// <exception cref="NotImplementedException">Thrown if the axis settings type is not supported.</exception>
    public static ICategoryAxisConfiguration FromPlotDefinition( IPlotDefinitionWithCategoryAxis plotDefinition,
        PointDistribution defaultPointDistribution )
    {
        // Same reference as the switch subject; it is used only to put the type name into the
        // exception message.
        ICategoryAxisSettings settings = plotDefinition.CategoryAxis;

        // Computed before the switch, so every branch, including the one that throws, evaluates
        // the series constraint once and the four handled branches share it.
        DataPointerConstraint categoryValueConstraint =
            plotDefinition.Series.GetCategoryValueConstraint();

        switch ( plotDefinition.CategoryAxis )
        {
            case CategoryAxisSettings categorySettings:
            {
                // An explicit distribution wins; only in Automatic mode is the stored value
                // ignored and the caller's default used. For example, Automatic mode together with
                // a Center default yields Center whatever value is stored.
                PointDistribution distribution = categorySettings.PointDistribution.Mode != SettingMode.Automatic
                    ? categorySettings.PointDistribution.Value
                    : defaultPointDistribution;

                return new CategoryAxisConfiguration( categorySettings.ShowAxis,
                    categorySettings.GridLines,
                    distribution,
                    categorySettings.TickmarkPosition,
                    categoryValueConstraint,
                    categorySettings.ShowLabels,
                    categorySettings.LabelColor,
                    categorySettings.LineColor,
                    categorySettings.Placement );
            }
            case ValueCategoryAxisSettings valueSettings:
                // Value axes take no grid lines and no point distribution, but they keep the major
                // step alongside minimum and maximum.
                return new ValueCategoryAxisConfiguration( valueSettings.ShowAxis,
                    valueSettings.TickmarkPosition,
                    categoryValueConstraint,
                    valueSettings.ShowLabels,
                    valueSettings.MinValue,
                    valueSettings.MaxValue,
                    valueSettings.MajorValue,
                    valueSettings.LabelColor,
                    valueSettings.LineColor,
                    valueSettings.Placement );

            case DateCategoryAxisSettings dateSettings:
            {
                // Whether the dates need discretizing depends on the whole plot definition, not
                // only on the axis settings, so the definition is passed in here.
                bool requiresDiscretization = DateCategoryAxisModule.RequiresDiscretization( plotDefinition );

                return new DateCategoryAxisConfiguration( dateSettings.ShowAxis,
                    dateSettings.TickmarkPosition,
                    categoryValueConstraint,
                    dateSettings.ShowLabels,
                    dateSettings.MinValue,
                    dateSettings.MaxValue,
                    dateSettings.LabelColor,
                    dateSettings.LineColor,
                    dateSettings.Placement,
                    dateSettings.Granularity,
                    requiresDiscretization );
            }

            case MekkoCategoryAxisSettings mekkoSettings:
            {
                // A category size constraint exists only when the plot definition is a Mekko plot
                // definition; otherwise, or when its constraint is null, NoConstraint is used.
                DataPointerConstraint categorySizeValueConstraint = (plotDefinition as IMekkoPlotDefinition)?.GetCategorySizeConstraint() ??
                                                                    DataPointerConstraint.NoConstraint;

                return new MekkoCategoryAxisConfiguration( mekkoSettings.ShowAxis,
                    mekkoSettings.TickmarkPosition,
                    categoryValueConstraint,
                    categorySizeValueConstraint,
                    mekkoSettings.ShowLabels,
                    mekkoSettings.LabelColor,
                    mekkoSettings.LineColor,
                    mekkoSettings.Placement );
            }

            default:
                // Message names the runtime settings type, for example
                // "AutomaticCategoryAxisSettings is not implemented.".
                throw new NotImplementedException( settings.GetType().Name +
                                                   " is not implemented." );
        }
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public CategoryAxisConfiguration(
        bool show,
        GridLines gridLines,
        PointDistribution pointDistribution,
        TickmarkPosition tickmarkPosition,
        DataPointerConstraint categoryValueConstraint,
        // ReSharper disable once FlagArgument
        bool showLabels,
        ModableValue<IColorPointer> labelColor,
        ModableValue<IColorPointer, LinkedColorMode> lineColor,
        AxisPlacement placement )
    {
        // Grid lines are the only argument checked for null; all other values are stored as given.
        GridLines = gridLines ?? throw new ArgumentNullException( nameof( gridLines ) );
        Show = show;
        TickmarkPosition = tickmarkPosition;
        CategoryValueConstraint = categoryValueConstraint;
        ShowLabels = showLabels;
        PointDistribution = pointDistribution;
        LabelColor = labelColor;
        LineColor = lineColor;
        Placement = placement;
    }

    /// <inheritdoc />
    public DataPointerConstraint CategoryValueConstraint { get; }

    /// <inheritdoc />
    public GridLines GridLines { get; }

    /// <inheritdoc />
    public ModableValue<IColorPointer> LabelColor { get; }

    /// <inheritdoc />
    public ModableValue<IColorPointer, LinkedColorMode> LineColor { get; }

    /// <inheritdoc />
    public AxisPlacement Placement { get; }

    /// <inheritdoc />
    public PointDistribution PointDistribution { get; }

    /// <inheritdoc />
    public bool ShowLabels { get; }

    /// <inheritdoc />
    public bool Show { get; }

    /// <inheritdoc />
    public TickmarkPosition TickmarkPosition { get; }
}
