/*
 * Holds the settings of a date-based category axis as an immutable record: visibility, labels,
 * tickmarks, automatic or manual minimum and maximum dates, label and line colors, placement and
 * granularity. Create builds the default value. The explicitly implemented ICategoryAxisSettings
 * With methods each return a copy that differs in one member. IsDataEqual compares member by
 * member, and ToAutomaticCategoryAxisSettings wraps this record in the general automatic axis
 * settings. The nested serializer keeps fixed slot numbers, and its Migrate turns older
 * Color-based slots into IColorPointer slots and fills defaults for members that older data lacks.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// Shared DateCategoryAxisSettings: carries the date-axis-specific properties so that any
/// date-based IPlot can adopt them.
/// The granularity is embedded directly as an instance — either AutomaticDateCategoryAxisGranularity
/// or ManualDateCategoryAxisGranularity.
/// </summary>
[Serializer<DateCategoryAxisSettings, DateCategoryAxisSettings.Serializer>]
public sealed record DateCategoryAxisSettings
    : ICategoryAxisSettings,
        IDataEquatable<ICategoryAxisSettings>,
        IAutomaticCategoryAxisVariant
{
    /// <summary>
    /// Dark grey. Create uses it for both the label color and the line color.
    /// </summary>
    public static readonly Color Default = Color.FromRgb(80, 80, 80);

    //
    // Constructors.
    //
    #region Constructors

    /// <summary>
    /// Create DateCategoryAxisSettings.
    /// </summary>
    public DateCategoryAxisSettings(
        bool ShowAxis,
        bool ShowLabels,
        TickmarkPosition TickmarkPosition,
        ModableValue<DateTime, AxisValueMode> MinValue,
        ModableValue<DateTime, AxisValueMode> MaxValue,
        ModableValue<IColorPointer> LabelColor,
        ModableValue<IColorPointer, LinkedColorMode> LineColor,
        AxisPlacement Placement,
        IDateCategoryAxisGranularity Granularity
    )
    {
        // Parameter names match the property names, so this. is needed to assign the property
        // rather than the parameter. Deconstruct returns the same nine values in the same order.
        this.ShowAxis = ShowAxis;
        this.ShowLabels = ShowLabels;
        this.TickmarkPosition = TickmarkPosition;
        this.MinValue = MinValue;
        this.MaxValue = MaxValue;
        this.LabelColor = LabelColor;
        this.LineColor = LineColor;
        this.Placement = Placement;
        this.Granularity = Granularity;
    }

    #endregion

    //
    // Properties.
    //
    #region Properties

    public bool ShowAxis { get; init; }
    public bool ShowLabels { get; init; }
    public TickmarkPosition TickmarkPosition { get; init; }
    /// <summary>
    /// Pairs a DateTime with an AxisValueMode. Create sets both bounds to Automatic.
    /// </summary>
    public ModableValue<DateTime, AxisValueMode> MinValue { get; init; }
    public ModableValue<DateTime, AxisValueMode> MaxValue { get; init; }
    public ModableValue<IColorPointer> LabelColor { get; init; }
    public ModableValue<IColorPointer, LinkedColorMode> LineColor { get; init; }
    public AxisPlacement Placement { get; init; }
    /// <summary>
    /// IsDataEqual compares this member with Equals, so equality of the granularity types decides
    /// the result here.
    /// </summary>
    public IDateCategoryAxisGranularity Granularity { get; init; }

    #endregion

    //
    // Methods.
    //
    #region Methods

    public static DateCategoryAxisSettings Create(
        bool visible,
        TickmarkPosition tickmarkPosition,
        AxisPlacement placement
    )
    {
        // ShowLabels is always true here. The label color inherits grey, and the line color is
        // grey with LinkedColorMode.Inherit. Granularity starts as automatic, unlike migrated
        // older data, which gets the legacy granularity.
        return new DateCategoryAxisSettings(
            visible,
            true,
            tickmarkPosition,
            ModableValue<DateTime, AxisValueMode>.Create(AxisValueMode.Automatic),
            ModableValue<DateTime, AxisValueMode>.Create(AxisValueMode.Automatic),
            ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(Default)),
            ModableValue<IColorPointer, LinkedColorMode>.Create(
                ColorPointer.FromColor(Default),
                LinkedColorMode.Inherit
            ),
            placement,
            new AutomaticDateCategoryAxisGranularity()
        );
    }

    #endregion

    /// <inheritdoc />
    ICategoryAxisSettings ICategoryAxisSettings.WithLabelColor(
        ModableValue<IColorPointer> labelColor
    ) => this with { LabelColor = labelColor };

    /// <inheritdoc />
    ICategoryAxisSettings ICategoryAxisSettings.WithLineColor(
        ModableValue<IColorPointer, LinkedColorMode> lineColor
    ) => this with { LineColor = lineColor };

    /// <inheritdoc />
    ICategoryAxisSettings ICategoryAxisSettings.WithPlacement(AxisPlacement placement) =>
        this with
        {
            Placement = placement,
        };

    /// <inheritdoc />
    ICategoryAxisSettings ICategoryAxisSettings.WithShowAxis(bool showAxis) =>
        this with
        {
            ShowAxis = showAxis,
        };

    /// <inheritdoc />
    ICategoryAxisSettings ICategoryAxisSettings.WithShowLabels(bool showLabels) =>
        this with
        {
            ShowLabels = showLabels,
        };

    /// <inheritdoc />
    ICategoryAxisSettings ICategoryAxisSettings.WithTickmarkPosition(
        TickmarkPosition tickmarkPosition
    ) => this with { TickmarkPosition = tickmarkPosition };

    /// <inheritdoc />
    public bool IsDataEqual(ICategoryAxisSettings other)
    {
        // Same instance: equal, with no member checks.
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Null or any other ICategoryAxisSettings type fails this pattern, so a date axis never
        // equals a different axis kind.
        if (other is not DateCategoryAxisSettings dateCategoryAxisSettings)
        {
            return false;
        }

        // The modable values use IsDataEqual rather than Equals, so the comparison goes by their
        // data.
        return ShowAxis == dateCategoryAxisSettings.ShowAxis
            && TickmarkPosition == dateCategoryAxisSettings.TickmarkPosition
            && ShowLabels == dateCategoryAxisSettings.ShowLabels
            && MinValue.IsDataEqual(dateCategoryAxisSettings.MinValue)
            && MaxValue.IsDataEqual(dateCategoryAxisSettings.MaxValue)
            && LabelColor.IsDataEqual(dateCategoryAxisSettings.LabelColor)
            && LineColor.IsDataEqual(dateCategoryAxisSettings.LineColor)
            && Granularity.Equals(dateCategoryAxisSettings.Granularity)
            && Placement == dateCategoryAxisSettings.Placement;
    }

    /// <summary>
    /// Convert to an AutomaticCategoryAxisSettings, embedding the DateCategoryAxisSettings variant.
    /// </summary>
    public AutomaticCategoryAxisSettings ToAutomaticCategoryAxisSettings() =>
        AutomaticCategoryAxisSettings.Create(
            ShowAxis,
            GridLines.Invisible,
            TickmarkPosition,
            ShowLabels,
            LabelColor,
            LineColor,
            Placement,
            1,
            CategoryAxisPreferredMode.DateValue,
            this
        );

    /// <summary>Deconstruct.</summary>
    public void Deconstruct(
        out bool ShowAxis,
        out bool ShowLabels,
        out TickmarkPosition TickmarkPosition,
        out ModableValue<DateTime, AxisValueMode> MinValue,
        out ModableValue<DateTime, AxisValueMode> MaxValue,
        out ModableValue<IColorPointer> LabelColor,
        out ModableValue<IColorPointer, LinkedColorMode> LineColor,
        out AxisPlacement Placement,
        out IDateCategoryAxisGranularity Granularity
    )
    {
        // The values come out in constructor order, so positional deconstruction lists them as the
        // constructor takes them.
        ShowAxis = this.ShowAxis;
        ShowLabels = this.ShowLabels;
        TickmarkPosition = this.TickmarkPosition;
        MinValue = this.MinValue;
        MaxValue = this.MaxValue;
        LabelColor = this.LabelColor;
        LineColor = this.LineColor;
        Placement = this.Placement;
        Granularity = this.Granularity;
    }

    /// <summary>
    /// Serializer.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<DateCategoryAxisSettings>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            // The primary constructor is not run. Properties are set only from the registered
            // members and migrations.
            SkipConstructor = true;

            // Slot numbers are fixed in serialized data. Slots 1, 6 and 7 are registered only as
            // migrations, so old data can still be read, and newer members were added at 9, 10 and
            // 11 instead of reusing them.
            RegisterMember<bool>(0, "ShowAxis");
            // Slot 1 holds an older single tickmark Color. Migrate reads it and nothing else does.
            RegisterMigration<Color>(1);
            RegisterMember<TickmarkPosition>(2, "TickmarkPosition");
            RegisterMember<ModableValue<DateTime, AxisValueMode>>(3, "MinValue");
            RegisterMember<ModableValue<DateTime, AxisValueMode>>(4, "MaxValue");
            RegisterMember<bool>(5, "ShowLabels");
            // Slots 6 and 7 hold older Color-based label and line colors. Migrate converts them
            // into slots 9 and 10.
            RegisterMigration<ModableValue<Color>>(6);
            RegisterMigration<ModableValue<Color, LinkedColorMode>>(7);
            RegisterMember<AxisPlacement>(8, "Placement");
            RegisterMember<ModableValue<IColorPointer>>(9, "LabelColor");
            RegisterMember<ModableValue<IColorPointer, LinkedColorMode>>(10, "LineColor");
            RegisterMember<IDateCategoryAxisGranularity>(11, "Granularity");
        }

        /// <inheritdoc />
        protected override void Migrate(IMigrationMessage message)
        {
            // Data written before slot 5 existed gets ShowLabels true, as Create gives it.
            message.SetMigrationDefaultValue(5, true);

            // The old tickmark color is carried over only when slot 1 was written and slot 6 was
            // not, so a stored label color is never overwritten. This step must run before the
            // color pointer conversion below, because that conversion reads slot 6.
            if (message.IsExplicitlySet(1) && !message.IsExplicitlySet(6))
            {
                var oldTickMarkColor = message.GetMemberValue<Color>(1);
                // The old plain Color becomes a manual label color, so a tickmark color a user
                // chose stays fixed instead of becoming automatic.
                var newTickMarkColor = ModableValue<Color>.Manual(oldTickMarkColor);
                message.OverwriteValue(6, newTickMarkColor);
            }

            //
            // Line color.
            //
            message.SetMigrationDefaultValue(
                7,
                ModableValue<Color, LinkedColorMode>.Create(LinkedColorMode.LinkToLabel)
            );

            //
            // Axis.
            //
            message.SetMigrationDefaultValue(8, AxisPlacement.Origo);

            //
            // Migration of color types.
            //
            ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(
                message,
                6,
                9
            );
            // The older Color-based line color in slot 7 is converted into the IColorPointer line
            // color in slot 10. Slot 7 either holds stored data or the LinkToLabel default set
            // above.
            ColorPointerMigrator.Migrate<
                ModableValue<Color, LinkedColorMode>,
                ModableValue<IColorPointer, LinkedColorMode>
            >(message, 7, 10);

            // Data written before granularity existed gets the legacy granularity, not the
            // automatic one that Create uses for new settings.
            message.SetMigrationDefaultValue(11, new LegacyDateCategoryAxisGranularity());
        }
    }
}
