/*
 * Holds an immutable set of category axis options that is not yet tied to a concrete axis kind,
 * and turns it into category, date or value axis settings on demand. Every instance comes from the
 * Create overloads or the With methods, all of which go through the private constructor; each With
 * call copies all ten values and replaces one, so an existing instance never changes. Each
 * conversion returns the stored Variant when it already has the requested type, and otherwise
 * builds new settings from the shared fields plus automatic defaults. The nested Serializer stores
 * members under numeric ids, and its Migrate step fills defaults and converts older color values
 * for payloads written before later ids existed.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using System;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// Represents configuration settings for an automatic category axis, including visibility, grid lines, labels, and
/// color options.
/// </summary>
/// <remarks>The settings can be converted into category, date or value category axis settings. All properties are
/// immutable and changed through with-methods.</remarks>
public sealed class AutomaticCategoryAxisSettings : ICategoryAxisSettings, IDataEquatable<ICategoryAxisSettings>
{
    /// <summary>
    /// Mid-gray default used by the short Create overload for both the label color and the line
    /// color; DefaultColor exposes the same value internally.
    /// </summary>
    public static readonly Color s_color = Color.FromRgb(80, 80, 80);

    internal static Color DefaultColor => s_color;

    /// <summary>
    /// Current serialization version. Settings made by the short Create use this version.
    /// </summary>
    public const int CurrentVersion = 1;

    public GridLines GridLines { get; }

    public ModableValue<IColorPointer> LabelColor { get; }

    public ModableValue<IColorPointer, LinkedColorMode> LineColor { get; }

    public AxisPlacement Placement { get; }

    /// <summary>
    /// The preferred representation mode for automatic settings.
    /// </summary>
    public CategoryAxisPreferredMode PreferredMode { get; }

    public bool ShowAxis { get; }

    public bool ShowLabels { get; }

    public TickmarkPosition TickmarkPosition { get; }

    /// <summary>
    /// Version of the serialized payload.
    /// </summary>
    public int Version { get; }

    /// <summary>
    /// The concrete settings variant, if any.
    /// </summary>
    public IAutomaticCategoryAxisVariant? Variant { get; }

    /// <summary>
    /// Short form with every option at its default: axis and labels shown, grid lines invisible,
    /// tickmarks outside, label color inheriting a pointer to s_color, line color set to s_color in
    /// Inherit linked mode, preferred mode Automatic and no variant. It stamps Version with
    /// CurrentVersion (1), so ToDateCategoryAxisSettings later picks the automatic granularity
    /// rather than the legacy one.
    /// </summary>
    public static AutomaticCategoryAxisSettings Create( AxisPlacement placement = AxisPlacement.Origo )
        => new( true,
            GridLines.Invisible,
            TickmarkPosition.Outside,
            true,
            ModableValue<IColorPointer>.Inherit( ColorPointer.FromColor( s_color ) ),
            ModableValue<IColorPointer, LinkedColorMode>.Create( ColorPointer.FromColor(
                        s_color ),
                    LinkedColorMode.Inherit ),
            placement,
            CurrentVersion,
            CategoryAxisPreferredMode.Automatic,
            null );

    /// <summary>
    /// Full form that passes every value through unchanged, including version and variant. A
    /// version below 1 here makes ToDateCategoryAxisSettings choose the legacy granularity.
    /// </summary>
    public static AutomaticCategoryAxisSettings Create(
        bool showAxis,
        GridLines gridLines,
        TickmarkPosition tickmarkPosition,
        bool showLabels,
        ModableValue<IColorPointer> labelColor,
        ModableValue<IColorPointer, LinkedColorMode> lineColor,
        AxisPlacement placement,
        int version,
        CategoryAxisPreferredMode preferredMode,
        IAutomaticCategoryAxisVariant? variant )
        => new( showAxis,
            gridLines,
            tickmarkPosition,
            showLabels,
            labelColor,
            lineColor,
            placement,
            version,
            preferredMode,
            variant );

    private AutomaticCategoryAxisSettings(
        bool showAxis,
        GridLines gridLines,
        TickmarkPosition tickmarkPosition,
        bool showLabels,
        ModableValue<IColorPointer> labelColor,
        ModableValue<IColorPointer, LinkedColorMode> lineColor,
        AxisPlacement placement,
        int version,
        CategoryAxisPreferredMode preferredMode,
        IAutomaticCategoryAxisVariant? variant )
    {
        ShowAxis = showAxis;
        // Grid lines are required because IsDataEqual calls GridLines.IsDataEqual without a null
        // check. Variant is allowed to be null and means no concrete variant.
        GridLines = gridLines ?? throw new ArgumentNullException( nameof( gridLines ) );
        TickmarkPosition = tickmarkPosition;
        ShowLabels = showLabels;
        LabelColor = labelColor;
        LineColor = lineColor;
        Placement = placement;
        Version = version;
        PreferredMode = preferredMode;
        Variant = variant;
    }

    /// <summary>
    /// Each explicit interface member forwards to the public With method of the same name. Callers
    /// holding only an ICategoryAxisSettings therefore still get an AutomaticCategoryAxisSettings
    /// back, with Version, PreferredMode and Variant preserved.
    /// </summary>
    ICategoryAxisSettings ICategoryAxisSettings.WithLabelColor( ModableValue<IColorPointer> labelColor )
        => WithLabelColor( labelColor );

    ICategoryAxisSettings ICategoryAxisSettings.WithLineColor(
            ModableValue<IColorPointer, LinkedColorMode> lineColor )
        => WithLineColor( lineColor );

    ICategoryAxisSettings ICategoryAxisSettings.WithPlacement( AxisPlacement placement )
        => WithPlacement( placement );

    ICategoryAxisSettings ICategoryAxisSettings.WithShowAxis( bool showAxis )
        => WithShowAxis( showAxis );

    ICategoryAxisSettings ICategoryAxisSettings.WithShowLabels( bool showLabels )
        => WithShowLabels( showLabels );

    ICategoryAxisSettings ICategoryAxisSettings.WithTickmarkPosition( TickmarkPosition tickmarkPosition )
        => WithTickmarkPosition( tickmarkPosition );

    /// <summary>
    /// Data equality comparison ignoring references.
    /// </summary>
    public bool IsDataEqual( ICategoryAxisSettings other )
    {
        // Same instance short-cuts the field-by-field comparison.
        if ( ReferenceEquals( this, other ) )
            return true;

        // Any other settings type, even one with matching values, compares unequal, and a null
        // argument also fails this pattern and returns false.
        if ( other is not AutomaticCategoryAxisSettings
                settings2 )
            return false;

        // Version is not part of this comparison, so two instances that differ only in Version
        // count as equal. For Variant, two nulls are equal, exactly one null is unequal, and two
        // non-null variants delegate to the variant's own IsDataEqual.
        return ShowAxis == settings2.ShowAxis &&
            GridLines.IsDataEqual( settings2.GridLines ) &&
            TickmarkPosition == settings2.TickmarkPosition &&
            ShowLabels == settings2.ShowLabels &&
            LabelColor.IsDataEqual( settings2.LabelColor ) &&
            LineColor.IsDataEqual( settings2.LineColor ) &&
            Placement == settings2.Placement &&
            PreferredMode == settings2.PreferredMode
            && (Variant is null
                ? settings2.Variant is null
                : settings2.Variant is not null && Variant.IsDataEqual( settings2.Variant ));
    }

    /// <summary>
    /// Convert into a CategoryAxisSettings by applying a default and available point distribution.
    /// </summary>
    public CategoryAxisSettings ToCategoryAxisSettings( PointDistribution defaultPointDistribution,
        PointDistribution availablePointDistribution )
    {
        // A stored CategoryAxisSettings variant is returned as it is, so both point distribution
        // arguments and this instance's own field values are ignored.
        if ( Variant is CategoryAxisSettings variant )
            return variant;

        // The available distribution becomes the fixed distribution argument, and the default one
        // is wrapped as an Automatic modable value. PreferredMode, Version and Variant are not
        // carried into the result.
        return new CategoryAxisSettings( ShowAxis,
            GridLines,
            availablePointDistribution,
            ModableValue<PointDistribution>.Automatic( defaultPointDistribution ),
            TickmarkPosition,
            ShowLabels,
            LabelColor,
            LineColor,
            Placement );
    }

    /// <summary>
    /// Produce a DateCategoryAxisSettings using current values and sensible defaults.
    /// </summary>
    public DateCategoryAxisSettings ToDateCategoryAxisSettings()
    {
        // A stored date variant wins over the fields in the same way as in ToCategoryAxisSettings.
        if ( Variant is DateCategoryAxisSettings
                variant )
            return variant;

        bool showAxis = ShowAxis;
        bool showLabels = ShowLabels;
        TickmarkPosition tickmarkPosition = TickmarkPosition;
        // Minimum and maximum start in Automatic mode with no explicit date.
        ModableValue<DateTime, AxisValueMode> minValue
            = ModableValue<DateTime, AxisValueMode>.Create( AxisValueMode.Automatic );
        ModableValue<DateTime, AxisValueMode> maxValue
            = ModableValue<DateTime, AxisValueMode>.Create( AxisValueMode.Automatic );
        ModableValue<IColorPointer> labelColor = LabelColor;
        ModableValue<IColorPointer, LinkedColorMode> lineColor = LineColor;
        AxisPlacement placement = Placement;

        // Version picks the granularity: 0, which Migrate assigns to payloads without id 9, gives
        // LegacyDateCategoryAxisGranularity; 1, from the short Create, gives
        // AutomaticDateCategoryAxisGranularity. Any negative version also takes the legacy branch.
        IDateCategoryAxisGranularity granularity = Version < 1
            ? new LegacyDateCategoryAxisGranularity()
            : new AutomaticDateCategoryAxisGranularity();

        // Grid lines are not passed to the date settings.
        return new DateCategoryAxisSettings( showAxis,
            showLabels,
            tickmarkPosition,
            minValue,
            maxValue,
            labelColor,
            lineColor,
            placement,
            granularity );
    }

    /// <summary>
    /// Produce a ValueCategoryAxisSettings using current values and sensible defaults.
    /// </summary>
    public ValueCategoryAxisSettings ToValueCategoryAxisSettings()
    {
        // A stored value-axis variant is returned unchanged, as in the other two conversions.
        if ( Variant is ValueCategoryAxisSettings
                variant )
            return variant;

        bool showAxis = ShowAxis;
        bool showLabels = ShowLabels;
        TickmarkPosition tickmarkPosition = TickmarkPosition;
        // Minimum, maximum and the major step all start in Automatic mode.
        ModableValue<double, AxisValueMode> minValue = ModableValue<double, AxisValueMode>.Create( AxisValueMode.Automatic );
        ModableValue<double, AxisValueMode> maxValue = ModableValue<double, AxisValueMode>.Create( AxisValueMode.Automatic );
        ModableValue<double> majorValue = ModableValue<double>.Automatic();
        ModableValue<IColorPointer> labelColor = LabelColor;
        ModableValue<IColorPointer, LinkedColorMode> lineColor = LineColor;
        AxisPlacement placement = Placement;

        // Grid lines are not passed to the value settings.
        return new ValueCategoryAxisSettings( showAxis,
            showLabels,
            tickmarkPosition,
            minValue,
            maxValue,
            majorValue,
            labelColor,
            lineColor,
            placement );
    }

    /// <summary>
    /// Each With method builds a fresh instance with only its own argument replaced. Version is
    /// always copied and never raised to CurrentVersion, and a null grid lines argument throws
    /// through the constructor.
    /// </summary>
    public AutomaticCategoryAxisSettings WithGridLines( GridLines gridLines )
        => new( ShowAxis,
            gridLines,
            TickmarkPosition,
            ShowLabels,
            LabelColor,
            LineColor,
            Placement,
            Version,
            PreferredMode,
            Variant );

    public AutomaticCategoryAxisSettings WithLabelColor( ModableValue<IColorPointer> labelColor )
        => new( ShowAxis,
            GridLines,
            TickmarkPosition,
            ShowLabels,
            labelColor,
            LineColor,
            Placement,
            Version,
            PreferredMode,
            Variant );

    public AutomaticCategoryAxisSettings WithLineColor( ModableValue<IColorPointer, LinkedColorMode> lineColor )
        => new( ShowAxis,
            GridLines,
            TickmarkPosition,
            ShowLabels,
            LabelColor,
            lineColor,
            Placement,
            Version,
            PreferredMode,
            Variant );

    public AutomaticCategoryAxisSettings WithPlacement( AxisPlacement placement )
        => new( ShowAxis,
            GridLines,
            TickmarkPosition,
            ShowLabels,
            LabelColor,
            LineColor,
            placement,
            Version,
            PreferredMode,
            Variant );

    /// <summary>
    /// PreferredMode is stored and compared in IsDataEqual but is not read by any of the three
    /// conversions.
    /// </summary>
    public AutomaticCategoryAxisSettings WithPreferredMode( CategoryAxisPreferredMode preferredMode )
        => new( ShowAxis,
            GridLines,
            TickmarkPosition,
            ShowLabels,
            LabelColor,
            LineColor,
            Placement,
            Version,
            preferredMode,
            Variant );

    public AutomaticCategoryAxisSettings WithShowAxis( bool showAxis )
        => new( showAxis,
            GridLines,
            TickmarkPosition,
            ShowLabels,
            LabelColor,
            LineColor,
            Placement,
            Version,
            PreferredMode,
            Variant );

    public AutomaticCategoryAxisSettings WithShowLabels( bool showLabels )
        => new( ShowAxis,
            GridLines,
            TickmarkPosition,
            showLabels,
            LabelColor,
            LineColor,
            Placement,
            Version,
            PreferredMode,
            Variant );

    public AutomaticCategoryAxisSettings WithTickmarkPosition( TickmarkPosition tickmarkPosition )
        => new( ShowAxis,
            GridLines,
            tickmarkPosition,
            ShowLabels,
            LabelColor,
            LineColor,
            Placement,
            Version,
            PreferredMode,
            Variant );

    /// <summary>
    /// Passing null clears the variant, so every conversion afterwards builds its result from this
    /// instance's fields.
    /// </summary>
    public AutomaticCategoryAxisSettings WithVariant( IAutomaticCategoryAxisVariant? variant )
        => new( ShowAxis,
            GridLines,
            TickmarkPosition,
            ShowLabels,
            LabelColor,
            LineColor,
            Placement,
            Version,
            PreferredMode,
            variant );

    /// <summary>
    /// Serializer: This class is serialized directly into its parent. No serializable type name is reserved.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AutomaticCategoryAxisSettings>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // Ids fix the stored layout, and the ids 4 and 5 sit between the members because they
            // belong to the older color format.
            RegisterMember<Boolean>( 0u, nameof( ShowAxis ) );
            RegisterMember<GridLines>( 1u, nameof( GridLines ) );
            RegisterMember<TickmarkPosition>( 2u, nameof( TickmarkPosition ) );
            RegisterMember<Boolean>( 3u, nameof( ShowLabels ) );

            // Ids 4 and 5 are registered for migration only and carry no member name. They hold
            // the older plain Color values, which Migrate turns into the pointer-based values at
            // ids 7 and 8.
            RegisterMigration<ModableValue<Color>>( 4u );
            RegisterMigration<ModableValue<Color, LinkedColorMode>>( 5u );

            RegisterMember<AxisPlacement>( 6u, nameof( Placement ) );

            // Current pointer-based colors, filled either directly from newer payloads or by the
            // migration from ids 4 and 5.
            RegisterMember<ModableValue<IColorPointer>>( 7u, nameof( LabelColor ) );
            RegisterMember<ModableValue<IColorPointer, LinkedColorMode>>( 8u, nameof( LineColor ) );

            RegisterMember<int>( 9u, nameof( Version ) );

            RegisterMember<CategoryAxisPreferredMode>( 10u, nameof( PreferredMode ) );

            RegisterMember<IAutomaticCategoryAxisVariant?>( 11u, nameof( Variant ) );
        }

        protected override void Migrate( IMigrationMessage message )
        {
            // Payloads without a placement get Origo, the same default the short Create overload
            // uses.
            message.SetMigrationDefaultValue( 6u, AxisPlacement.Origo );

            // Old label color (id 4) is converted into the label color pointer (id 7), and old
            // line color (id 5) into the line color pointer (id 8).
            ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>( message, 4u, 7u );
            ColorPointerMigrator.Migrate<ModableValue<Color, LinkedColorMode>, ModableValue<IColorPointer, LinkedColorMode>>( message,
                5u,
                8u );

            // Missing Version defaults to 0, not CurrentVersion, so older payloads keep the legacy
            // date granularity when converted.
            message.SetMigrationDefaultValue( 9u, 0 );
            // Older payloads get the Automatic preferred mode and no variant, so their conversions
            // are always built from the stored fields.
            message.SetMigrationDefaultValue( 10u, CategoryAxisPreferredMode.Automatic );
            message.SetMigrationDefaultValue( 11u, null );
        }
    }
}
