/*
 * Holds a chart placed on a page as an immutable value: the two Create overloads and the private
 * constructor build it, and every With method returns a new instance that copies all other members
 * unchanged. Equality compares each member, using IsDataEqual for the collections and the
 * structure, while the hash code draws on only some of them. The nested Serializer writes members
 * under fixed numeric ids and also keeps retired ids, which it reads only from older data. Its
 * Migrate step fills the current members from those retired ids, or from defaults, after older
 * data has been read.
 */
using System.Collections.Immutable;
using System.Globalization;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization.Composites;

#pragma warning disable IDE0065

namespace Dratanor.Oak.Core.DocumentModel;

public sealed class ChartObject : IModifiablePageObject, ISyntaxNodeProducer, IDataDrivenPageObject, ITemplatablePageObject, IVersionedObject,
    IOverflowablePageObject, IEquatable<ChartObject>
{
    public bool AllowOverflow { get; }
    public string Name { get => "Chart Object"; }
    public Library.Meta.AbstractIcons Icon => Library.Meta.AbstractIcons.Chart;
    /// <summary>
    /// Not stored on the object: it is read from Structure.PlotDefinition on each call, so it
    /// changes only through WithStructure or WithTabularStructure and has no serializer id of its
    /// own.
    /// </summary>
    public ChartDirection ChartDirection { get => this.Structure.PlotDefinition.ChartDirection; }
    public DataServiceKey DataSourceKey { get; }
    public PageObjectKey Key { get; }
    public ChartLegendPosition LegendPosition { get; }
    public LocalizationInfo LocalizationInfo { get; }
    public ModifierCollection Modifiers { get; }
    public IPositionDefinition Position { get; }
    public ChartStructure Structure { get; }
    public TagCollection TagCollection { get; }
    public TemplateConnection? TemplateConnection { get; }
    public ObjectVersion Version { get; }
    public EmbeddedOverridableData Data { get; }

    /// <summary>
    /// Both Create overloads stamp new charts with these flags. RenderSvg is not in the list, so
    /// only charts migrated from older formats can carry it, and SupportEnforceAllowOverflow
    /// appears only here and never comes out of migration.
    /// </summary>
    public static readonly ObjectVersion CurrentVersion = ObjectVersion.Create(
    [
        ObjectVersionFlag.ValueAxisNumberFormatFromData,
        ObjectVersionFlag.CategoryNetPercentageCalculation,
        ObjectVersionFlag.MekkoWidthFromSum,
        ObjectVersionFlag.SmartLevelAuxiliaryPlacement,
        ObjectVersionFlag.ArrangeMapBasedCagrPosition,
        ObjectVersionFlag.PeakValueBasedAuxiliaryOrdering,
        ObjectVersionFlag.LocalizedWeeks,
        ObjectVersionFlag.SupportEnforceAllowOverflow,
    ]);

    /// <summary>
    /// Takes the data source, position, modifiers and tags from the caller, and fixes the rest: no
    /// template connection, overflow allowed, legend on the right of the page, empty embedded data
    /// and CurrentVersion.
    /// </summary>
    public static ChartObject Create(
        PageObjectKey key,
        DataServiceKey dataSourceKey,
        IPositionDefinition position,
        ModifierCollection modifiers,
        ChartStructure structure,
        TagCollection tagCollection,
        LocalizationInfo localizationInfo
    ) => new(key, dataSourceKey, position, modifiers, structure, tagCollection, null, localizationInfo, true, CurrentVersion, ChartLegendPosition.OnPageRight, EmbeddedOverridableData.Empty);

    /// <summary>
    /// Builds a chart with an empty data source key, an empty position, no modifiers and an empty
    /// tag collection, so only the structure, localization, overflow flag and legend position come
    /// from the caller.
    /// </summary>
    public static ChartObject Create(
        PageObjectKey key,
        ChartStructure chartStructure,
        LocalizationInfo localizationInfo,
        bool allowOverflow = true,
        ChartLegendPosition legendPosition = ChartLegendPosition.OnPageRight
    ) => new(key, DataServiceKey.Empty, EmptyPositionDefinition.Create(), ModifierCollection.Empty, chartStructure, TagCollection.Create(), null, localizationInfo, allowOverflow, CurrentVersion, legendPosition, EmbeddedOverridableData.Empty);

    /// <summary>
    /// Private, so instances come only from Create, the With methods or the serializer.
    /// </summary>
    ChartObject(
        PageObjectKey key,
        DataServiceKey dataSourceKey,
        IPositionDefinition position,
        ModifierCollection modifiers,
        ChartStructure structure,
        TagCollection tagCollection,
        TemplateConnection? templateConnection,
        LocalizationInfo localizationInfo,
        bool allowOverflow,
        ObjectVersion version,
        ChartLegendPosition legendPosition,
        EmbeddedOverridableData data
    )
    {
        this.Key = key;
        this.DataSourceKey = dataSourceKey;
        this.Position = position;
        this.Modifiers = modifiers;
        // Only Structure and TagCollection are checked for null. ChartDirection and Equals
        // dereference them without a check, while the other reference members are stored exactly
        // as passed.
        this.Structure = structure ?? throw new ArgumentNullException(nameof(structure));
        this.TagCollection = tagCollection ?? throw new ArgumentNullException(nameof(tagCollection));
        this.TemplateConnection = templateConnection;
        this.LocalizationInfo = localizationInfo;
        this.AllowOverflow = allowOverflow;
        this.Version = version;
        this.LegendPosition = legendPosition;
        this.Data = data;
    }

    #region Equality

    public bool Equals(ChartObject? other)
    {
        // Reference identity returns true at once. Structure, Modifiers, TagCollection and Data
        // are compared with IsDataEqual rather than by reference. TemplateConnection goes through
        // the static object.Equals, so a null on both sides counts as equal and a null on one side
        // counts as unequal.
        return ReferenceEquals(this, other) ||
               (other != null &&
               other.Key == this.Key &&
               other.DataSourceKey == this.DataSourceKey &&
               other.Position.Equals(this.Position) &&
               other.Structure.IsDataEqual(this.Structure) &&
               other.Modifiers.IsDataEqual(this.Modifiers) &&
               other.TagCollection.IsDataEqual(this.TagCollection) &&
               other.LocalizationInfo.Equals(this.LocalizationInfo) &&
               other.Version.Equals(this.Version) &&
               Equals(this.TemplateConnection, other.TemplateConnection) &&
               other.LegendPosition.Equals(this.LegendPosition) &&
               other.AllowOverflow == this.AllowOverflow &&
               other.Data.IsDataEqual(this.Data));
    }

    public bool Equals(IPageObject? other) => other is ChartObject co && Equals(co);
    public override bool Equals(object? obj) => obj is ChartObject co && Equals(co);

    /// <summary>
    /// Only nine members feed the hash. TemplateConnection, AllowOverflow and Data are left out, so
    /// two charts that differ only in those share a hash code and are told apart by Equals alone.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = new HashCode();

        hash.Add(this.DataSourceKey);
        hash.Add(this.Key);
        hash.Add(this.LocalizationInfo);
        hash.Add(this.Modifiers);
        hash.Add(this.Position);
        hash.Add(this.Structure);
        hash.Add(this.TagCollection);
        hash.Add(this.Version);
        hash.Add(this.LegendPosition);

        return hash.ToHashCode();
    }

    /// <summary>
    /// Routes through Equals(IPageObject), so any page object that is not a ChartObject gives
    /// false.
    /// </summary>
    public bool IsDataEqual(IPageObject? other) => Equals(other);

    #endregion

    /// <summary>
    /// Shows only the key, so two charts with the same key but different content print the same.
    /// </summary>
    public override string ToString() => $"ChartObject[{this.Key}]";

    /// <summary>
    /// Returns the interface type rather than ChartObject, unlike the other With methods. A caller
    /// must cast the result to reach the chart-specific members.
    /// </summary>
    public IOverflowablePageObject WithAllowOverflow(bool allowOverflow) => new ChartObject(this.Key, this.DataSourceKey, this.Position, this.Modifiers, this.Structure, this.TagCollection, this.TemplateConnection, this.LocalizationInfo, allowOverflow, this.Version, this.LegendPosition, this.Data);
    public ChartObject WithLegendPosition(ChartLegendPosition legendPosition) => new(this.Key, this.DataSourceKey, this.Position, this.Modifiers, this.Structure, this.TagCollection, this.TemplateConnection, this.LocalizationInfo, this.AllowOverflow, this.Version, legendPosition, this.Data);
    /// <summary>
    /// The explicit interface members in this block forward to the public typed methods beside
    /// them. Code holding a ChartObject therefore gets a ChartObject back, while interface callers
    /// get the interface type.
    /// </summary>
    IDataDrivenPageObject IDataDrivenPageObject.WithDataSourceKey(DataServiceKey dataSourceKey) => WithDataSourceKey(dataSourceKey);
    public ChartObject WithDataSourceKey(DataServiceKey dataSourceKey) => new(this.Key, dataSourceKey, this.Position, this.Modifiers, this.Structure, this.TagCollection, this.TemplateConnection, this.LocalizationInfo, this.AllowOverflow, this.Version, this.LegendPosition, this.Data);
    IPageObject IPageObject.WithKey(PageObjectKey key) => WithKey(key);
    public ChartObject WithKey(PageObjectKey key) => new(key, this.DataSourceKey, this.Position, this.Modifiers, this.Structure, this.TagCollection, this.TemplateConnection, this.LocalizationInfo, this.AllowOverflow, this.Version, this.LegendPosition, this.Data);
    IPageObject IPageObject.WithPosition(IPositionDefinition position) => WithPosition(position);
    public ChartObject WithPosition(IPositionDefinition position) => new(this.Key, this.DataSourceKey, position, this.Modifiers, this.Structure, this.TagCollection, this.TemplateConnection, this.LocalizationInfo, this.AllowOverflow, this.Version, this.LegendPosition, this.Data);
    IPageObject IPageObject.WithLocalizationInfo(LocalizationInfo localizationInfo) => WithLocalizationInfo(localizationInfo);
    public ChartObject WithLocalizationInfo(LocalizationInfo localizationInfo) => new(this.Key, this.DataSourceKey, this.Position, this.Modifiers, this.Structure, this.TagCollection, this.TemplateConnection, localizationInfo, this.AllowOverflow, this.Version, this.LegendPosition, this.Data);
    IModifiablePageObject IModifiablePageObject.WithModifiers(ModifierCollection modifiers) => WithModifiers(modifiers);
    public ChartObject WithModifiers(ModifierCollection modifiers) => new(this.Key, this.DataSourceKey, this.Position, modifiers, this.Structure, this.TagCollection, this.TemplateConnection, this.LocalizationInfo, this.AllowOverflow, this.Version, this.LegendPosition, this.Data);
    public ChartObject WithStructure(ChartStructure structure) => new(this.Key, this.DataSourceKey, this.Position, this.Modifiers, structure, this.TagCollection, this.TemplateConnection, this.LocalizationInfo, this.AllowOverflow, this.Version, this.LegendPosition, this.Data);
    IDataDrivenPageObject IDataDrivenPageObject.WithData(EmbeddedOverridableData data) => WithData(data);
    public ChartObject WithData(EmbeddedOverridableData data) => new(this.Key, this.DataSourceKey, this.Position, this.Modifiers, this.Structure, this.TagCollection, this.TemplateConnection, this.LocalizationInfo, this.AllowOverflow, this.Version, this.LegendPosition, data);
    /// <summary>
    /// Replaces the structure and the embedded data in one new instance, so no intermediate object
    /// ever pairs the new structure with the old data.
    /// </summary>
    public ChartObject WithTabularStructure(ChartStructure structure, EmbeddedOverridableData data) => new(this.Key, this.DataSourceKey, this.Position, this.Modifiers, structure, this.TagCollection, this.TemplateConnection, this.LocalizationInfo, this.AllowOverflow, this.Version, this.LegendPosition, data);
    IModifiablePageObject IModifiablePageObject.WithTagCollection(TagCollection tagCollection) => WithTagCollection(tagCollection);
    public ChartObject WithTagCollection(TagCollection tagCollection) => new(this.Key, this.DataSourceKey, this.Position, this.Modifiers, this.Structure, tagCollection, this.TemplateConnection, this.LocalizationInfo, this.AllowOverflow, this.Version, this.LegendPosition, this.Data);
    ITemplatablePageObject ITemplatablePageObject.WithTemplateConnection(TemplateConnection? templateConnection) => WithTemplateConnection(templateConnection);
    public ChartObject WithTemplateConnection(TemplateConnection? templateConnection) => new(this.Key, this.DataSourceKey, this.Position, this.Modifiers, this.Structure, this.TagCollection, templateConnection, this.LocalizationInfo, this.AllowOverflow, this.Version, this.LegendPosition, this.Data);

    /// <summary>
    /// Changing the version does not migrate anything. It only replaces the flag set that later
    /// code reads from Version.
    /// </summary>
    public ChartObject WithVersion(ObjectVersion version) => new(this.Key, this.DataSourceKey, this.Position, this.Modifiers, this.Structure, this.TagCollection, this.TemplateConnection, this.LocalizationInfo, this.AllowOverflow, version, this.LegendPosition, this.Data);

    /// <summary>
    /// Ids 3, 5, 8, 9, 11 and 12 are registered through RegisterMigration as retired members. They
    /// are read from older data only so that Migrate can move their values into current ids 4, 6,
    /// 10 and 13. Reusing any of these numbers for a new member would clash with data already
    /// written.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<ChartObject>
    {
        protected override void Configure()
        {
            this.SkipConstructor = true;
            this.RegisterMember<PageObjectKey>(0, "Key");
            this.RegisterMember<DataServiceKey>(1, "DataSourceKey");
            this.RegisterMember<IPositionDefinition>(2, "Position");
            this.RegisterMigration<ImmutableArray<IModifier>>(3);
            this.RegisterMember<ChartStructure>(4, "Structure");
            this.RegisterMigration<CategoryAxisSettings>(5);
            this.RegisterMember<ModifierCollection>(6, "Modifiers");
            this.RegisterMember<TagCollection>(7, "TagCollection");
            this.RegisterMigration<ICategoryAxisSettings>(8);
            this.RegisterMigration<Maybe<LocalizationInfo>>(9);
            this.RegisterMember<LocalizationInfo>(10, "LocalizationInfo");
            this.RegisterMigration<int>(11);
            this.RegisterMigration<ChartObjectVersion>(12);
            this.RegisterMember<ObjectVersion>(13, "Version");
            this.RegisterMember<TemplateConnection?>(14, "TemplateConnection");
            this.RegisterMember<bool>(15, "AllowOverflow");
            this.RegisterMember<ChartLegendPosition>(16, "LegendPosition");
            this.RegisterMember<EmbeddedOverridableData>(17, "Data");
        }

        /// <summary>
        /// Each block checks whether the current id was present in the data read. It fills that id
        /// only when it is missing, so data written in the current format passes through unchanged.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            const uint sourceModifiers = 3;
            const uint dataModifiers = 6;
            // When id 6 is absent, the bare modifier array stored under retired id 3 is wrapped in
            // a ModifierCollection.
            if (!message.IsExplicitlySet(dataModifiers))
            {
                var modifiers = new ModifierCollection(message.GetMemberValue<ImmutableArray<IModifier>>(sourceModifiers));
                message.OverwriteValue(dataModifiers, modifiers);
            }

            // Old format had no TagCollection — synthesize empty default.
            const uint dataTagCollection = 7;
            _ = message.SetMigrationDefaultValue(dataTagCollection, TagCollection.Create());

            // Old format had CategoryAxis and Localization as direct members.
            // Move them into the new structure if the old members are present.
            const uint legacyCategoryAxis = 5;
            const uint legacyInterfaceCategoryAxis = 8;
            const uint dataStructure = 4;
            const uint dataLocalization = 10;
            const uint legacyMaybeLocalization = 9;

            // Id 5 takes precedence: id 8 is consulted only when id 5 is absent, and both are read
            // as CategoryAxisSettings. The settings are applied only if the plot definition
            // supports a category axis, and are dropped for any other plot type.
            if (message.IsExplicitlySet(legacyCategoryAxis))
            {
                var axisSettings = message.GetMemberValue<CategoryAxisSettings>(legacyCategoryAxis);
                var structure = message.GetMemberValue<ChartStructure>(dataStructure);
                // The structure at id 4 is rebuilt with a new plot definition carrying the axis
                // settings, and then written back over id 4.
                if (structure.PlotDefinition is Chart.IPlotDefinitionWithCategoryAxis withAxis) message.OverwriteValue(dataStructure, structure.WithPlotDefinition(withAxis.WithCategoryAxis(axisSettings)));
            }
            else if (message.IsExplicitlySet(legacyInterfaceCategoryAxis))
            {
                var axisSettings = message.GetMemberValue<CategoryAxisSettings>(legacyInterfaceCategoryAxis);
                var structure = message.GetMemberValue<ChartStructure>(dataStructure);
                if (structure.PlotDefinition is Chart.IPlotDefinitionWithCategoryAxis withAxis) message.OverwriteValue(dataStructure, structure.WithPlotDefinition(withAxis.WithCategoryAxis(axisSettings)));
            }

            // A current id 10 wins outright. Otherwise the Maybe at id 9 is used if it holds a
            // value. Failing both, the current culture of the process running the migration
            // applies, so the same old file can come out differently on machines set to different
            // cultures.
            if (!message.IsExplicitlySet(dataLocalization))
            {
                if (!message.IsExplicitlySet(legacyMaybeLocalization))
                {
                    message.OverwriteValue(dataLocalization, LocalizationInfo.FromCulture(CultureInfo.CurrentCulture));
                }
                else
                {
                    var legacyLocalizationInfo = message.GetMemberValue<Maybe<LocalizationInfo>>(legacyMaybeLocalization);
                    if (legacyLocalizationInfo.HasValue) message.OverwriteValue(dataLocalization, legacyLocalizationInfo.Value);
                    else message.OverwriteValue(dataLocalization, LocalizationInfo.FromCulture(CultureInfo.CurrentCulture));
                }
            }

            // Migrate ObjectVersion from whichever old format is present.
            const uint legacyVersionedObjectVersion = 12;
            const uint legacyFlatVersionInt = 11;
            const uint dataVersion = 13;
            // Legacy charts keep only the flags they had before, never CurrentVersion. For
            // example, a ChartObjectVersion at id 12 with RenderSvg and LocalizedWeeks set yields
            // exactly those two flags. A flat int of 2 at id 11 yields only RenderSvg, and an int
            // of 0, or neither id present, yields ObjectVersion.Empty.
            if (!message.IsExplicitlySet(dataVersion))
            {
                var srcVersion = ObjectVersion.Empty;
                if (message.IsExplicitlySet(legacyVersionedObjectVersion))
                {
                    // Each boolean on the old version type maps one-to-one onto the flag of the
                    // same name. Flags with no matching boolean stay off.
                    var oldVersion = message.GetMemberValue<ChartObjectVersion>(legacyVersionedObjectVersion);
                    if (oldVersion.RenderSvg) srcVersion = srcVersion.Enable(ObjectVersionFlag.RenderSvg);
                    if (oldVersion.ValueAxisNumberFormatFromData) srcVersion = srcVersion.Enable(ObjectVersionFlag.ValueAxisNumberFormatFromData);
                    if (oldVersion.CategoryNetPercentageCalculation) srcVersion = srcVersion.Enable(ObjectVersionFlag.CategoryNetPercentageCalculation);
                    if (oldVersion.MekkoWidthFromSum) srcVersion = srcVersion.Enable(ObjectVersionFlag.MekkoWidthFromSum);
                    if (oldVersion.SmartLevelAuxiliaryPlacement) srcVersion = srcVersion.Enable(ObjectVersionFlag.SmartLevelAuxiliaryPlacement);
                    if (oldVersion.ArrangeMapBasedCagrPosition) srcVersion = srcVersion.Enable(ObjectVersionFlag.ArrangeMapBasedCagrPosition);
                    if (oldVersion.PeakValueBasedAuxiliaryOrdering) srcVersion = srcVersion.Enable(ObjectVersionFlag.PeakValueBasedAuxiliaryOrdering);
                    if (oldVersion.LocalizedWeeks) srcVersion = srcVersion.Enable(ObjectVersionFlag.LocalizedWeeks);
                }
                else if (message.IsExplicitlySet(legacyFlatVersionInt) && message.GetMemberValue<int>(legacyFlatVersionInt) > 0)
                {
                    srcVersion = srcVersion.Enable(ObjectVersionFlag.RenderSvg);
                }
                message.OverwriteValue(dataVersion, srcVersion);
            }

            const uint dataTemplateConnection = 14;
            // These three defaults match what both Create overloads set, so a migrated chart
            // behaves like a new one in template connection, overflow and legend position.
            _ = message.SetMigrationDefaultValue(dataTemplateConnection, null);

            const uint dataAllowOverflow = 15;
            _ = message.SetMigrationDefaultValue(dataAllowOverflow, true);

            const uint dataLegendPosition = 16;
            _ = message.SetMigrationDefaultValue(dataLegendPosition, ChartLegendPosition.OnPageRight);

            const uint dataChartData = 17;
            // Uses UnmigratedEmpty instead of the Empty that Create uses. Charts read from older
            // data therefore carry a different marker from freshly created charts with no embedded
            // data.
            if (!message.IsExplicitlySet(dataChartData)) message.OverwriteValue(dataChartData, EmbeddedOverridableData.UnmigratedEmpty);
        }
    }
}
