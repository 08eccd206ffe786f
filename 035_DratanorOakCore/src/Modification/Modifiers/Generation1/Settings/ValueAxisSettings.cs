/*
 * Holds the immutable settings for one value axis of a chart: visibility, range, major step,
 * clipping, placement, number format, colors, axis breaks and synchronization. Instances come from
 * the CreateDefault factories or the constructor. Each With method builds a new instance through
 * the constructor, so its checks run again on every change and Key is carried along. IsDataEqual
 * compares every property except Key. The nested Serializer maps properties to numbered members,
 * and its Migrate fills defaults and converts retired members into their current form when older
 * stored data is read.
 */
using System.Diagnostics;
using Dratanor.Library.Serializable.References;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;

[DebuggerDisplay("ValueAxisSettings ShowAxis:{ShowAxis} MinValue:{MinValue} MaxValue:{MaxValue} Position:{Position}")]
public sealed class ValueAxisSettings : IDataEquatable<ValueAxisSettings>
{
    /// <summary>
    /// Mid grey (80, 80, 80), used by CreateDefault for both the label color and the line color;
    /// Migrate uses the same RGB as the fallback for the retired color member 7.
    /// </summary>
    public static readonly IColorPointer DefaultColor = ColorPointer.FromRgb(80, 80, 80);

    /// <summary>
    /// Create default for specific direction, ticks outside
    /// </summary>
    public static ValueAxisSettings CreateDefault(ChartDirection chartDirection, bool visible = true)
    {
        // Both directions hide major labels and differ only in the side of the axis: Bottom for
        // Horizontal, Left for Vertical. Any other ChartDirection value throws
        // NotSupportedException rather than guessing a side.
        switch (chartDirection)
        {
            case ChartDirection.Horizontal:
                return CreateDefault(Position.Bottom, visible, showMajorLabels: false);
            case ChartDirection.Vertical:
                return CreateDefault(Position.Left, visible, showMajorLabels: false);
            default:
                throw new NotSupportedException(String.Format("{0}: {1} not supported", nameof(ChartDirection), chartDirection));
        }
    }

    public static ValueAxisSettings CreateDefault(Position position, bool visible = true, bool showMajorLabels = true)
    {
        // Builds an axis with an empty key, no gridlines, automatic min and max, ticks outside,
        // and default number format, clipping and axis break settings. Line thickness and both
        // colors inherit, with DefaultColor as their value, and overflow is off. The visible flag
        // becomes ShowAxis and also chooses the major step: Automatic when visible, Manual(0.0)
        // when hidden. The constructor accepts Manual(0.0) because it rejects only negative manual
        // steps.
        return new ValueAxisSettings(ValueAxisKey.Empty, visible, false,
            ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic),
            ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic),
            visible == true ? ModableValue<double>.Automatic() : ModableValue<double>.Manual(0.0),
            ClippingVisibility.MarkersAndGuidlines,
            showMajorLabels,
            position,
            TickmarkPosition.Outside,
            NumberFormatSettingsContainer.Default,
            ClippingAxisSettings.Default,
            ModableValue<IColorPointer>.Inherit(DefaultColor),
            ModableValue<IColorPointer, LinkedColorMode>.Create(DefaultColor, LinkedColorMode.Inherit),
            ModableValue<double>.Inherit(),
            allowOverflow: false,
            Plotting.AxisBreakSetting.Default);
    }

    /// <summary>
    /// Prebuilt instances. The invisible horizontal axis sits at Top and the visible one at Bottom,
    /// and both vertical variants use Left. Only the visible pair shows major labels.
    /// </summary>
    public static ValueAxisSettings InvisibleHorizontal = CreateDefault(Position.Top, false, false);
    public static ValueAxisSettings InvisibleVertical = CreateDefault(Position.Left, false, false);
    public static ValueAxisSettings VisibleHorizontal = CreateDefault(Position.Bottom, true, true);
    public static ValueAxisSettings VisibleVertical = CreateDefault(Position.Left, true, true);

    /// <summary>
    /// Only majorValue, labelColor and lineColor are validated; all other arguments are stored as
    /// given. axisSynchronization defaults to SyncResolutionAndSettings, which is also the value
    /// Migrate fills in for data lacking member 23.
    /// </summary>
    public ValueAxisSettings(
        ValueAxisKey key,
        bool showAxis,
        bool showGridlines,
        ModableValue<double, AxisValueMode> minValue,
        ModableValue<double, AxisValueMode> maxValue,
        ModableValue<double> majorValue,
        ClippingVisibility clipping,
        bool showMajorLabels,
        Position position,
        TickmarkPosition tickPosition,
        NumberFormatSettingsContainer numberFormatSettings,
        ClippingAxisSettings clippingSettings,
        ModableValue<IColorPointer> labelColor,
        ModableValue<IColorPointer, LinkedColorMode> lineColor,
        ModableValue<double> lineThickness,
        bool allowOverflow,
        Plotting.AxisBreakSetting axisBreak,
        AxisSynchronization axisSynchronization = AxisSynchronization.SyncResolutionAndSettings)
    {
        // A manual major step below zero throws ArgumentException. Zero passes, and so does any
        // step whose mode is not Manual, whatever its Value. For example, Manual(-1.0) throws
        // while Manual(0.0) is stored.
        if (majorValue.Mode == SettingMode.Manual && majorValue.Value < 0) throw new ArgumentException("Cannot be a negative number", nameof(majorValue));

        Key = key;
        ShowAxis = showAxis;
        ShowGridlines = showGridlines;
        MinValue = minValue;
        MaxValue = maxValue;
        MajorValue = majorValue;
        Clipping = clipping;
        ShowMajorLabels = showMajorLabels;
        Position = position;
        TickPosition = tickPosition;
        // Both colors are required. A null argument throws ArgumentNullException, including when
        // it arrives through WithLabelColor or WithLineColor.
        LabelColor = labelColor ?? throw new ArgumentNullException(nameof(labelColor));
        LineColor = lineColor ?? throw new ArgumentNullException(nameof(lineColor));
        LineThickness = lineThickness;
        AllowOverflow = allowOverflow;
        AxisBreakSetting = axisBreak;
        NumberFormatSettings = numberFormatSettings;
        ClippingSettings = clippingSettings;
        AxisSynchronization = axisSynchronization;
    }

    /// <summary>
    /// When false MinValue + MaxValue are dependent on Clipping mode
    /// </summary>
    public bool AllowOverflow { get; }

    public AxisBreakSetting AxisBreakSetting { get; }

    /// <summary>
    /// Defaults to SyncResolutionAndSettings in both the constructor and migration.
    /// </summary>
    public AxisSynchronization AxisSynchronization { get; }

    /// <summary>
    /// Show markers(tickmarks and label) and gridlines within
    /// </summary>
    public ClippingVisibility Clipping { get; }

    /// <summary>
    /// Line styling for the clipping border, replaced through WithClippingAxisSettings or one of
    /// the three WithClipping line helpers.
    /// </summary>
    public ClippingAxisSettings ClippingSettings { get; }

    /// <summary>
    /// Identity of the axis. The default factories use ValueAxisKey.Empty, and only WithKey changes
    /// it.
    /// </summary>
    public ValueAxisKey Key { get; }

    /// <summary>
    /// Manual with default value should be used to make it independent from the data
    /// </summary>
    public ModableValue<IColorPointer> LabelColor { get; }

    /// <summary>
    /// The factory defaults use Inherit with DefaultColor. Migrated older data instead defaults to
    /// LinkToLabel.
    /// </summary>
    public ModableValue<IColorPointer, LinkedColorMode> LineColor { get; }

    public ModableValue<double> LineThickness { get; }

    /// <summary>
    /// By default, labels/tickmarks are placed at min/max value with increments
    /// giving major label placement equal value. Moving labels around can then
    /// introduce overflow. Similar for timeaxis
    /// </summary>
    public ModableValue<double> MajorValue { get; }

    /// <summary>
    /// Manual or Automatic, should always set manual when synchronized
    /// </summary>
    public ModableValue<double, AxisValueMode> MaxValue { get; }

    /// <summary>
    /// Manual or Automatic, should always set manual when synchronized
    /// </summary>
    public ModableValue<double, AxisValueMode> MinValue { get; }

    public NumberFormatSettingsContainer NumberFormatSettings { get; }

    /// <summary>
    /// Axis position, relative to the plot area, meaning bottom for horisontal
    /// </summary>
    public Position Position { get; }

    /// <summary>
    /// Axis line
    /// </summary>
    public bool ShowAxis { get; }

    /// <summary>
    /// Axis Gridlines
    /// </summary>
    public bool ShowGridlines { get; }

    /// <summary>
    /// If there are any major markers, should they be labeled.
    /// </summary>
    public bool ShowMajorLabels { get; }

    public TickmarkPosition TickPosition { get; }

    /// <summary>
    /// Key is not compared, so two settings that differ only in key
    /// count as data-equal.
    /// </summary>
    public bool IsDataEqual(ValueAxisSettings? other)
    {
        // The same reference returns true at once. A null other fails the pattern test below and
        // returns false.
        if (ReferenceEquals(this, other)) return true;
        
        if (other is not ValueAxisSettings o) return false;

        // Booleans and enum values are compared with ==, while nested settings use their own
        // IsDataEqual, so the result follows those types' equality rules. All seventeen non-key
        // properties must match for true.
        return (ShowAxis == o.ShowAxis &&
            ShowGridlines == o.ShowGridlines &&
            Clipping == o.Clipping &&
            MinValue.IsDataEqual(o.MinValue) &&
            MaxValue.IsDataEqual(o.MaxValue) &&
            MajorValue.IsDataEqual(o.MajorValue) &&
            ShowMajorLabels == o.ShowMajorLabels &&
            Position == o.Position &&
            TickPosition == o.TickPosition &&
            LabelColor.IsDataEqual(o.LabelColor) &&
            LineColor.IsDataEqual(o.LineColor) &&
            LineThickness.IsDataEqual(o.LineThickness) &&
            NumberFormatSettings.IsDataEqual(o.NumberFormatSettings) &&
            ClippingSettings.IsDataEqual(o.ClippingSettings) &&
            AllowOverflow == o.AllowOverflow &&
            AxisBreakSetting.IsDataEqual(o.AxisBreakSetting) &&
            AxisSynchronization == o.AxisSynchronization);
    }

    /// <summary>
    /// Passes every current property back into the constructor with only allowOverflow replaced.
    /// Key is kept and validation runs again; the other With methods below follow the same pattern.
    /// </summary>
    public ValueAxisSettings WithAllowOverflow(bool allowOverflow) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, MinValue, MaxValue, MajorValue, Clipping, ShowMajorLabels, Position, TickPosition, NumberFormatSettings, ClippingSettings, LabelColor, LineColor, LineThickness, allowOverflow, AxisBreakSetting, AxisSynchronization);

    public ValueAxisSettings WithAxisBreakSetting(AxisBreakSetting axisBreakSetting) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, MinValue, MaxValue, MajorValue, Clipping, ShowMajorLabels, Position, TickPosition, NumberFormatSettings, ClippingSettings, LabelColor, LineColor, LineThickness, AllowOverflow, axisBreakSetting, AxisSynchronization);

    public ValueAxisSettings WithAxisSynchronization(AxisSynchronization axisSynchronization) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, MinValue, MaxValue, MajorValue, Clipping, ShowMajorLabels, Position, TickPosition, NumberFormatSettings, ClippingSettings, LabelColor, LineColor, LineThickness, AllowOverflow, AxisBreakSetting, axisSynchronization);

    /// <summary>
    /// Get new value axis settings with new clippingsettings
    /// </summary>
    public ValueAxisSettings WithClippingAxisSettings(ClippingAxisSettings clippingSettings) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, MinValue, MaxValue, MajorValue, Clipping, ShowMajorLabels, Position, TickPosition, NumberFormatSettings, clippingSettings, LabelColor, LineColor, LineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    /// <summary>
    /// Value axis clipping line color
    /// </summary>
    public ValueAxisSettings WithClippingLineColor(IColorPointer lineColor)
    {
        // Gets a new ClippingAxisSettings with the changed color and swaps it in. The thickness
        // and line type helpers below do the same with their own ClippingAxisSettings method.
        var cs = ClippingSettings.WithLineColor(lineColor);
        return WithClippingAxisSettings(cs);
    }

    /// <summary>
    /// Clipping borderline thickness
    /// </summary>
    public ValueAxisSettings WithClippingLineThickness(double lineThickness)
    {
        var cs = ClippingSettings.WithLineThickness(lineThickness);
        return WithClippingAxisSettings(cs);
    }

    /// <summary>
    /// Clipping borderline style
    /// </summary>
    public ValueAxisSettings WithClippingLineType(Key linetype)
    {
        var cs = ClippingSettings.WithLineType(linetype);
        return WithClippingAxisSettings(cs);
    }

    public ValueAxisSettings WithClipping(ClippingVisibility clipping) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, MinValue, MaxValue, MajorValue, clipping, ShowMajorLabels, Position, TickPosition, NumberFormatSettings, ClippingSettings, LabelColor, LineColor, LineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    /// <summary>
    /// The only way to change identity. Because Key is outside IsDataEqual, the result is still
    /// data-equal to the source.
    /// </summary>
    public ValueAxisSettings WithKey(ValueAxisKey key) =>
        new ValueAxisSettings(key, ShowAxis, ShowGridlines, MinValue, MaxValue, MajorValue, Clipping, ShowMajorLabels, Position, TickPosition, NumberFormatSettings, ClippingSettings, LabelColor, LineColor, LineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    /// <summary>
    /// A null argument throws through the constructor's null check, as it does in WithLineColor.
    /// </summary>
    public ValueAxisSettings WithLabelColor(ModableValue<IColorPointer> labelColor) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, MinValue, MaxValue, MajorValue, Clipping, ShowMajorLabels, Position, TickPosition, NumberFormatSettings, ClippingSettings, labelColor, LineColor, LineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    public ValueAxisSettings WithLineColor(ModableValue<IColorPointer, LinkedColorMode> lineColor) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, MinValue, MaxValue, MajorValue, Clipping, ShowMajorLabels, Position, TickPosition, NumberFormatSettings, ClippingSettings, LabelColor, lineColor, LineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    public ValueAxisSettings WithLineThickness(ModableValue<double> lineThickness) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, MinValue, MaxValue, MajorValue, Clipping, ShowMajorLabels, Position, TickPosition, NumberFormatSettings, ClippingSettings, LabelColor, LineColor, lineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    /// <summary>
    /// A manual negative step throws here through the constructor check instead of returning a new
    /// instance.
    /// </summary>
    public ValueAxisSettings WithMajorValue(ModableValue<double> majorValue) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, MinValue, MaxValue, majorValue, Clipping, ShowMajorLabels, Position, TickPosition, NumberFormatSettings, ClippingSettings, LabelColor, LineColor, LineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    public ValueAxisSettings WithMaxValue(ModableValue<double, AxisValueMode> maxValue) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, MinValue, maxValue, MajorValue, Clipping, ShowMajorLabels, Position, TickPosition, NumberFormatSettings, ClippingSettings, LabelColor, LineColor, LineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    public ValueAxisSettings WithMinValue(ModableValue<double, AxisValueMode> minValue) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, minValue, MaxValue, MajorValue, Clipping, ShowMajorLabels, Position, TickPosition, NumberFormatSettings, ClippingSettings, LabelColor, LineColor, LineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    public ValueAxisSettings WithNumberFormatSettings(NumberFormatSettingsContainer numberFormatSettings) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, MinValue, MaxValue, MajorValue, Clipping, ShowMajorLabels, Position, TickPosition, numberFormatSettings, ClippingSettings, LabelColor, LineColor, LineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    public ValueAxisSettings WithPosition(Position position) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, MinValue, MaxValue, MajorValue, Clipping, ShowMajorLabels, position, TickPosition, NumberFormatSettings, ClippingSettings, LabelColor, LineColor, LineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    public ValueAxisSettings WithShowAxis(bool showAxis) =>
        new ValueAxisSettings(Key, showAxis, ShowGridlines, MinValue, MaxValue, MajorValue, Clipping, ShowMajorLabels, Position, TickPosition, NumberFormatSettings, ClippingSettings, LabelColor, LineColor, LineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    public ValueAxisSettings WithShowGridlines(bool showGridlines) =>
        new ValueAxisSettings(Key, ShowAxis, showGridlines, MinValue, MaxValue, MajorValue, Clipping, ShowMajorLabels, Position, TickPosition, NumberFormatSettings, ClippingSettings, LabelColor, LineColor, LineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    public ValueAxisSettings WithShowMajorLabels(bool showMajorLabels) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, MinValue, MaxValue, MajorValue, Clipping, showMajorLabels, Position, TickPosition, NumberFormatSettings, ClippingSettings, LabelColor, LineColor, LineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    public ValueAxisSettings WithTickMarkPosition(TickmarkPosition tickPosition) =>
        new ValueAxisSettings(Key, ShowAxis, ShowGridlines, MinValue, MaxValue, MajorValue, Clipping, ShowMajorLabels, Position, tickPosition, NumberFormatSettings, ClippingSettings, LabelColor, LineColor, LineThickness, AllowOverflow, AxisBreakSetting, AxisSynchronization);

    /// <summary>
    /// Maps ValueAxisSettings to numbered members for storage. Indices registered with
    /// RegisterMigration are retired slots; Migrate reads them from older data and moves their
    /// values into the current members.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<ValueAxisSettings>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<bool>(0, nameof(ShowAxis));
            // Retired minimum (1) and maximum (2) slots, converted in Migrate into members 10 and
            // 11.
            RegisterMigration<ModableValue<double>>(1);
            RegisterMigration<ModableValue<double>>(2);
            RegisterMember<ClippingVisibility>(3, nameof(Clipping));
            RegisterMember<ModableValue<double>>(4, nameof(MajorValue));
            RegisterMember<bool>(5, nameof(ShowGridlines));
            RegisterMember<bool>(6, nameof(ShowMajorLabels));
            RegisterMigration<global::Grunt.Chromatics.Color>(7);          // replaced with  LabelColor
            RegisterMember<Position>(8, nameof(Position));
            RegisterMember<TickmarkPosition>(9, nameof(TickPosition));
            RegisterMember<ModableValue<double, AxisValueMode>>(10, nameof(MinValue));
            RegisterMember<ModableValue<double, AxisValueMode>>(11, nameof(MaxValue));
            RegisterMember<ValueAxisKey>(12, nameof(Key));
            RegisterMember<NumberFormatSettingsContainer>(13, nameof(NumberFormatSettings));
            RegisterMember<ClippingAxisSettings>(14, nameof(ClippingSettings));
            RegisterMigration<ModableValue<global::Grunt.Chromatics.Color>>(15);          // replaced with LabelColor
            RegisterMigration<ModableValue<global::Grunt.Chromatics.Color, LinkedColorMode>>(16);          // replaced with LineColor
            RegisterMember<ModableValue<double>>(17, nameof(LineThickness));
            RegisterMember<bool>(18, nameof(AllowOverflow));
            RegisterMember<ModableValue<IColorPointer>>(19, nameof(LabelColor));
            RegisterMember<ModableValue<IColorPointer, LinkedColorMode>>(20, nameof(LineColor));
            RegisterMigration<bool>(21); // removed breakAxis replaced with a migration to an axis break
            RegisterMember<AxisBreakSetting>(22, nameof(AxisBreakSetting));
            RegisterMember<AxisSynchronization>(23, nameof(AxisSynchronization));
        }

        /// <summary>
        /// Turns the retired breakAxis flag into an AxisBreakSetting. False yields
        /// AxisBreakSetting.Default. True adds one LegacyAxisBreak whose key comes from
        /// AxisBreakKey.CreateUnique.
        /// </summary>
        private AxisBreakSetting MigrateAxisBreak(bool breakAxis)
        {
            AxisBreakSetting settings = AxisBreakSetting.Default;

            if (breakAxis)
            {
                settings = settings.WithAxisBreaks([
                    new Plotting.LegacyAxisBreak(AxisBreakKey.CreateUnique())
                ]);
            }

            return settings;
        }

        /// <summary>
        /// The steps run in member order so that later steps can read values filled by earlier
        /// ones. Position (8) gets its default before it picks the tick default. Color member 15 is
        /// filled from 7 before 15 is converted into 19.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // if showmajorlabels == null -> false

            message.SetMigrationDefaultValue(6, false);
            message.SetMigrationDefaultValue(7, global::Grunt.Chromatics.Color.FromRgb(80, 80, 80));
            // Position must have a value before it is read below. Stored data without it is
            // treated as a left axis.
            message.SetMigrationDefaultValue(8, Position.Left);

            var postion = message.GetMemberValue<Position>(8);

            // The tick default depends on orientation: top and bottom axes get Inside, left and
            // right axes get Outside. Any other Position value leaves member 9 without a migration
            // default.
            if (postion == Position.Bottom || postion == Position.Top)
            {
                message.SetMigrationDefaultValue(9, TickmarkPosition.Inside);
            }
            else if (postion == Position.Left || postion == Position.Right)
            {
                message.SetMigrationDefaultValue(9, TickmarkPosition.Outside);
            }

            // If any are set, then migrate those values
            if (message.IsExplicitlySet(1) && !message.IsExplicitlySet(10))
            {
                // Runs only when the old minimum exists and the new one is absent, so data already
                // in the new form is never overwritten. A Manual old value keeps its number, e.g.
                // Manual(5.0) becomes Create(5.0, Manual). Any other mode maps to AutomaticLinked,
                // not Automatic.
                var m = message.GetMemberValue<ModableValue<double>>(1);

                ModableValue<double, AxisValueMode> mvalue;

                if (m.Mode == SettingMode.Manual)
                    mvalue = ModableValue<double, AxisValueMode>.Create(m.Value, AxisValueMode.Manual);
                else
                    mvalue = ModableValue<double, AxisValueMode>.Create(AxisValueMode.AutomaticLinked);

                message.OverwriteValue(10, mvalue);
            }

            if (message.IsExplicitlySet(2) && !message.IsExplicitlySet(11))
            {
                // The same conversion for the maximum, from old member 2 into member 11 under the
                // same conditions.
                var m = message.GetMemberValue<ModableValue<double>>(2);

                ModableValue<double, AxisValueMode> mvalue;

                if (m.Mode == SettingMode.Manual)
                    mvalue = ModableValue<double, AxisValueMode>.Create(m.Value, AxisValueMode.Manual);
                else
                    mvalue = ModableValue<double, AxisValueMode>.Create(AxisValueMode.AutomaticLinked);

                message.OverwriteValue(11, mvalue);
            }

            // Older data lacking the key, number format or clipping members gets the same values
            // CreateDefault uses.
            message.SetMigrationDefaultValue(12, ValueAxisKey.Empty);
            message.SetMigrationDefaultValue(13, NumberFormatSettingsContainer.Default);
            message.SetMigrationDefaultValue(14, ClippingAxisSettings.Default);

            if (message.IsExplicitlySet(7) && !message.IsExplicitlySet(15))
            {
                // An explicitly stored legacy color is wrapped as Manual into member 15, unless 15
                // is already present, so the pointer conversion below has a value to work from.
                var c = message.GetMemberValue<global::Grunt.Chromatics.Color>(7);

                var color = ModableValue<global::Grunt.Chromatics.Color>.Manual(c);

                message.OverwriteValue(15, color);
            }

            // The legacy line color defaults to LinkToLabel, unlike CreateDefault, which uses
            // Inherit for new axes. Thickness defaults to Inherit and overflow to false.
            message.SetMigrationDefaultValue(16, ModableValue<global::Grunt.Chromatics.Color, LinkedColorMode>.Create(LinkedColorMode.LinkToLabel));
            message.SetMigrationDefaultValue(17, ModableValue<double>.Inherit());
            message.SetMigrationDefaultValue(18, false);

            // Converts the Color-based members 15 and 16 into the IColorPointer-based members 19
            // and 20, after the steps above have filled 15 and 16.
            ColorPointerMigrator.Migrate<ModableValue<global::Grunt.Chromatics.Color>, ModableValue<IColorPointer>>(message, 15, 19);
            ColorPointerMigrator.Migrate<
                ModableValue<global::Grunt.Chromatics.Color, LinkedColorMode>,
                ModableValue<IColorPointer, LinkedColorMode>>(message, 16, 20);

            // Axis breaks are built only when member 22 is missing. An explicit old flag at 21 is
            // honoured; without one, false is used and the default setting results.
            if (!message.IsExplicitlySet(22))
            {
                bool breakAxis = false;

                if (message.IsExplicitlySet(21))
                {
                    breakAxis = message.GetMemberValue<bool>(21);
                }

                message.OverwriteValue(22, MigrateAxisBreak(breakAxis));
            }

            // Data saved before member 23 existed gets the same synchronization default as the
            // constructor.
            message.SetMigrationDefaultValue(23, AxisSynchronization.SyncResolutionAndSettings);
        }
    }
}
