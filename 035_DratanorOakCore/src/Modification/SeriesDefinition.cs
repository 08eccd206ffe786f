/*
 * Describes one chart series as an immutable value: its key, the value axis it plots against, a
 * name and a color that can each be automatic or manual, the data dimension it reads, its
 * visibility and its plot settings. The Create overloads fill omitted parts with an automatic name
 * and color, default settings and visible. Every path, including the With methods, goes through
 * the private constructor, which rejects a null name, color or settings. Bake hands the same seven
 * values to a ChartSeriesDefinition, and the nested Serializer upgrades older stored forms of the
 * name and color step by step on load.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Library.Serializable.Migrators;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using System;

namespace Dratanor.Oak.Core.Modification
{
    public sealed class SeriesDefinition :
        IEquatable<SeriesDefinition>,
        IDataEquatable<SeriesDefinition>,
        ITabularDataDimension
    {
        /// <summary>
        /// Shortest form: name and color are automatic, the series is visible, and settings come
        /// from PlotSeriesSettings.Default.
        /// </summary>
        public static SeriesDefinition Create(SeriesKey key, ValueAxisKey valueAxisKey, DataDimensionKey dataKey)
        {
            return new SeriesDefinition(
                key,
                valueAxisKey,
                ModableValue<Text>.Automatic(),
                dataKey,
                true,
                ModableValue<IColorPointer>.Automatic(),
                PlotSeriesSettings.Default);
        }

        public static SeriesDefinition Create(SeriesKey key, ValueAxisKey valueAxisKey, DataDimensionKey dataKey, IPlotSeriesSettings settings)
        {
            return new SeriesDefinition(
                key,
                valueAxisKey,
                ModableValue<Text>.Automatic(),
                dataKey,
                true,
                ModableValue<IColorPointer>.Automatic(),
                settings);
        }

        public static SeriesDefinition Create(SeriesKey key, ValueAxisKey valueAxisKey, ModableValue<Text> seriesName, DataDimensionKey dataKey)
        {
            return new SeriesDefinition(
                key,
                valueAxisKey,
                seriesName,
                dataKey,
                true,
                ModableValue<IColorPointer>.Automatic(),
                PlotSeriesSettings.Default);
        }

        public static SeriesDefinition Create(SeriesKey key, ValueAxisKey valueAxisKey, ModableValue<Text> seriesName, DataDimensionKey dataKey, ModableValue<IColorPointer> colorPointer)
        {
            return new SeriesDefinition(
                key,
                valueAxisKey,
                seriesName,
                dataKey,
                true,
                colorPointer,
                PlotSeriesSettings.Default);
        }

        public static SeriesDefinition Create(SeriesKey key, ValueAxisKey valueAxisKey, ModableValue<Text> name, DataDimensionKey dataKey, bool isVisible, IPlotSeriesSettings settings)
        {
            return new SeriesDefinition(
                key,
                valueAxisKey,
                name,
                dataKey,
                isVisible,
                ModableValue<IColorPointer>.Automatic(),
                settings);
        }

        /// <summary>
        /// The only overload that sets every value explicitly; the other overloads are shorthands
        /// for it with the defaults filled in.
        /// </summary>
        public static SeriesDefinition Create(SeriesKey key, ValueAxisKey valueAxisKey, ModableValue<Text> name, DataDimensionKey dataKey, bool isVisible, ModableValue<IColorPointer> colorPointer, IPlotSeriesSettings settings)
        {
            return new SeriesDefinition(
                key,
                valueAxisKey,
                name,
                dataKey,
                isVisible,
                colorPointer,
                settings);
        }

        public static SeriesDefinition Create(SeriesKey key, ValueAxisKey valueAxisKey, ModableValue<Text> name, DataDimensionKey dataKey, IPlotSeriesSettings settings)
        {
            return new SeriesDefinition(
                key,
                valueAxisKey,
                name,
                dataKey,
                true,
                ModableValue<IColorPointer>.Automatic(),
                settings);
        }

        /// <summary>
        /// Key, ValueAxisKey and DataKey are stored as given; only the name, color and settings
        /// throw ArgumentNullException on null.
        /// </summary>
        private SeriesDefinition(
            SeriesKey key,
            ValueAxisKey valueAxisKey,
            ModableValue<Text> seriesName,
            DataDimensionKey dataKey,
            bool isVisible,
            ModableValue<IColorPointer> colorPointer,
            IPlotSeriesSettings settings)
        {
            Key = key;
            ValueAxisKey = valueAxisKey;
            SeriesName = seriesName ?? throw new ArgumentNullException(nameof(seriesName));
            DataKey = dataKey;
            IsVisible = isVisible;
            ColorPointer = colorPointer ?? throw new ArgumentNullException(nameof(colorPointer));
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public ModableValue<IColorPointer> ColorPointer { get; }

        public DataDimensionKey DataKey { get; }

        public bool IsVisible { get; }

        public SeriesKey Key { get; }

        public ModableValue<Text> SeriesName { get; }

        public IPlotSeriesSettings Settings { get; }

        public ValueAxisKey ValueAxisKey { get; }

        /// <summary>
        /// Same value as DataKey, exposed under the ITabularDataDimension member so the tabular
        /// layer identifies this series by the data dimension it reads.
        /// </summary>
        public DataDimensionKey TabularKey => DataKey;

        public ChartSeriesDefinition Bake()
        {
            return new ChartSeriesDefinition(Key, ValueAxisKey, SeriesName, DataKey, IsVisible, ColorPointer, Settings);
        }

        public bool Equals(SeriesDefinition other)
        {
            // Same instance means equal without comparing any values.
            if ((object)other == this)
                return true;

            if (other is null)
                return false;

            // All seven values must match; the first mismatch falls through to the final return
            // false.
            if (Key.Equals(other.Key))
                if (ValueAxisKey.Equals(other.ValueAxisKey))
                    if (SeriesName.Equals(other.SeriesName))
                        if (DataKey.Equals(other.DataKey))
                            if (ColorPointer.Equals(other.ColorPointer))
                                if (Settings.Equals(other.Settings))
                                    return IsVisible.Equals(other.IsVisible);

            return false;
        }

        public override bool Equals(object obj)
        {
            return obj is SeriesDefinition other && Equals(other);
        }

        public override int GetHashCode()
        {
            // IsVisible is left out of the hash. Equal definitions still hash alike, but two
            // definitions that differ only in visibility share a hash.
            return HashCode.Combine(Key, ValueAxisKey, SeriesName, DataKey, ColorPointer, Settings);
        }

        public bool IsDataEqual(ITabularDataDimension other)
        {
            return other is SeriesDefinition definition && IsDataEqual(definition);
        }

        /// <summary>
        /// Data equality is full equality here, so a change of name, color, settings or visibility
        /// also counts as a data difference.
        /// </summary>
        public bool IsDataEqual(SeriesDefinition other)
        {
            return Equals(other);
        }

        /// <summary>
        /// Each With method returns a new definition that differs in one value and leaves this one
        /// untouched; the constructor still rejects a null pointer, name or settings.
        /// </summary>
        public SeriesDefinition WithColorPointer(ModableValue<IColorPointer> pointer)
        {
            return new SeriesDefinition(Key, ValueAxisKey, SeriesName, DataKey, IsVisible, pointer, Settings);
        }

        public SeriesDefinition WithDataKey(DataDimensionKey dataKey)
        {
            return new SeriesDefinition(Key, ValueAxisKey, SeriesName, dataKey, IsVisible, ColorPointer, Settings);
        }

        public SeriesDefinition WithIsVisible(bool isVisible)
        {
            return new SeriesDefinition(Key, ValueAxisKey, SeriesName, DataKey, isVisible, ColorPointer, Settings);
        }
        public SeriesDefinition WithSeriesName(ModableValue<Text> seriesName)
        {
            return new SeriesDefinition(Key, ValueAxisKey, seriesName, DataKey, IsVisible, ColorPointer, Settings);
        }

        public SeriesDefinition WithSettings(IPlotSeriesSettings settings)
        {
            return new SeriesDefinition(Key, ValueAxisKey, SeriesName, DataKey, IsVisible, ColorPointer, settings);
        }

        public SeriesDefinition WithValueAxisKey(ValueAxisKey valueAxisKey)
        {
            return new SeriesDefinition(Key, valueAxisKey, SeriesName, DataKey, IsVisible, ColorPointer, Settings);
        }
        public sealed class Serializer : CompositeSerializer<SeriesDefinition>
        {
            protected override void Configure()
            {
                // Each number is the member's key in stored data. Keys 1, 2, 3 and 10 are older
                // forms registered only so Migrate can read them, and key 6 is marked obsolete.
                SkipConstructor = true;
                RegisterMember<DataDimensionKey>(0u, nameof(DataKey));
                RegisterMigration<Foundation.Maybe<string>>(1u);
                RegisterMigration<Oak.Core.MigrationTypes.ILegacyChartColorKey>(2u);
                RegisterMigration<ModableValue<string>>(3u);
                RegisterMember<SeriesKey>(4u, nameof(Key));
                RegisterMember<ValueAxisKey>(5u, nameof(ValueAxisKey));
                RegisterObsolete(6u);
                RegisterMember<IPlotSeriesSettings>(7u, nameof(Settings));
                RegisterMember<ModableValue<IColorPointer>>(8u, nameof(ColorPointer));
                RegisterMember<bool>(9u, nameof(IsVisible));
                RegisterMigration<ModableValue<Dratanor.Data.MigrationTypes.ITextContentV1>>(10u);
                RegisterMember<ModableValue<Text>>(11u, nameof(SeriesName));
            }

            /// <summary>
            /// Steps run in this order because each writes the key the next one reads: a name
            /// stored under key 1 moves to 3, then 10, then 11, so data saved in any older form
            /// ends as a ModableValue&lt;Text&gt;. Each step is skipped when its target key is
            /// already explicitly set, so a newer stored value wins over an older one.
            /// </summary>
            protected override void Migrate(IMigrationMessage message)
            {
                // Defaults for members older data may lack: a legacy automatic color key, an empty
                // axis key and default settings. SeriesKey.CreateUnique runs on every migration,
                // so each loaded definition without a key gets its own new one.
                message.SetMigrationDefaultValue(2u, new Oak.Core.MigrationTypes.LegacyAutomaticColorKey());
                message.SetMigrationDefaultValue(4u, SeriesKey.CreateUnique());
                message.SetMigrationDefaultValue(5u, ValueAxisKey.Empty);
                message.SetMigrationDefaultValue(7u, PlotSeriesSettings.Default);

                //migrate input string and convert to ModableValue<string>
                if (message.IsExplicitlySet(1u) && !message.IsExplicitlySet(3u))
                {
                    var legacyObsoleteString = message.GetMemberValue<Foundation.Maybe<string>>(1u); //memberkey 1u is obsolete
                    ModableValue<string> legacyModableValue;
                    // A missing legacy name becomes automatic; a present one, for example
                    // "Revenue", becomes a manual value holding that string.
                    if (legacyObsoleteString.HasValue)
                    {
                        legacyModableValue = ModableValue<string>.Manual(legacyObsoleteString.Value);
                    }
                    else
                    {
                        legacyModableValue = ModableValue<string>.Automatic();
                    }
                    // Writing into key 3 lets the next step treat it as if it had been stored in
                    // that form.
                    message.OverwriteValue(3u, legacyModableValue);
                }

                // migrate ILegacyChartColorKey -> IColorPointer
                ColorSchemePointerMigrator.Migrate<Oak.Core.MigrationTypes.ILegacyChartColorKey, ModableValue<IColorPointer>>(message, 2u, 8u);

                // Data saved before visibility existed loads as visible, which matches the Create
                // overloads.
                message.SetMigrationDefaultValue(9u, true);

                // migrate ModableValue<string> -> ModableValue<ITextContentV1>
                if (message.IsExplicitlySet(3u) && !message.IsExplicitlySet(10u))
                {
                    var source = message.GetMemberValue<ModableValue<string>>(3u);
                    // A null string gives an automatic value. Otherwise the string is wrapped as a
                    // text run and keeps its mode, so a manual "Revenue" stays manual.
                    var target = source.Value == null ? ModableValue<Dratanor.Data.MigrationTypes.ITextContentV1>.Automatic() : ModableValue<Dratanor.Data.MigrationTypes.ITextContentV1>.Create(Dratanor.Data.Infrastructure.TextRun.FromString(source.Value), source.Mode);
                    message.OverwriteValue(10u, target);
                }

                // migrate ModableValue<ITextContentV1> -> ModableValue<Text>
                message.MigrateWithFallback<ModableValue<Dratanor.Data.MigrationTypes.ITextContentV1>, ModableValue<Text>>(
                    10u, 11u,
                    source =>
                    {
                        // If the source text is null, or the migrator returns null for it, the
                        // name becomes automatic; otherwise the mode carries over. When key 10
                        // holds nothing to migrate, the fallback given last also makes the name
                        // automatic.
                        var text = Dratanor.Data.Migrators.TextContentV1Migrator.MigrateAllowNull(source.Value);
                        return text is not null ? ModableValue<Text>.Create(text, source.Mode) : ModableValue<Text>.Automatic();
                    },
                    ModableValue<Text>.Automatic());
            }
        }
    }
}
