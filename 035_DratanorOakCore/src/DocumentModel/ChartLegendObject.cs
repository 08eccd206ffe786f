/*
 * Holds one chart legend on a page as an immutable value tied to a plot by PlotKey, with its
 * position, modifiers, tags, hidden series, sort order, version flags, localization and alignment.
 * Each With method builds a new instance that passes all ten constructor values through unchanged
 * except the one being replaced. Equality and hashing cover all ten stored values, so a copy that
 * changes any of them is no longer equal. The nested Serializer stores members by fixed index, and
 * its Migrate step fills the current members from older index slots when reading data that lacks
 * them.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using Dratanor.Data.Localization;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

public sealed class ChartLegendObject : IModifiablePageObject, IPlotReferencePageObject, IVersionedObject, SyntaxStructure.ISyntaxNodeProducer
{
   /// <summary>
   /// Only the ReverseSeriesOrder flag is set here; both Create overloads stamp this version on new
   /// legends unless the first one is given an explicit version.
   /// </summary>
   public static readonly ObjectVersion CurrentVersion =
      ObjectVersion.Create(ObjectVersionFlag.ReverseSeriesOrder);

   /// <summary>
   /// Starts the legend with no modifiers, a fresh tag collection, no deleted series and Visual
   /// sorting; a null version falls back to CurrentVersion.
   /// </summary>
   public static ChartLegendObject Create(
      PageObjectKey pageObjectKey,
      PlotDefinitionKey plotDefinitionKey,
      CustomPositionDefinition customPositionDefinition,
      LocalizationInfo localizationInfo,
      HorizontalAlignment horizontalAlignment = default,
      ObjectVersion? version = null)
   {
      return new ChartLegendObject(
         pageObjectKey,
         plotDefinitionKey,
         customPositionDefinition,
         ModifierCollection.Empty,
         TagCollection.Create(),
         ImmutableArray<SeriesKey>.Empty,
         LegendSortingMode.Visual,
         version ?? CurrentVersion,
         localizationInfo,
         horizontalAlignment
      );
   }

   /// <summary>
   /// Unlike the other overload, this one gives the legend an EmptyPositionDefinition and always
   /// uses CurrentVersion.
   /// </summary>
   public static ChartLegendObject Create(
      PageObjectKey pageObjectKey,
      PlotDefinitionKey plotKey,
      LocalizationInfo localizationInfo,
      HorizontalAlignment horizontalAlignment = default)
   {
      return new ChartLegendObject(
         pageObjectKey,
         plotKey,
         EmptyPositionDefinition.Create(),
         ModifierCollection.Empty,
         TagCollection.Create(),
         ImmutableArray<SeriesKey>.Empty,
         LegendSortingMode.Visual,
         CurrentVersion,
         localizationInfo,
         horizontalAlignment
      );
   }

   /// <summary>
   /// No argument is checked here; every value is stored exactly as passed, so callers own any
   /// validation.
   /// </summary>
   public ChartLegendObject(
      PageObjectKey key,
      PlotDefinitionKey plotKey,
      IPositionDefinition position,
      ModifierCollection modifiers,
      TagCollection tagCollection,
      ImmutableArray<SeriesKey> deletedSeries,
      LegendSortingMode sortingMode,
      ObjectVersion version,
      LocalizationInfo localizationInfo,
      HorizontalAlignment horizontalAlignment)
   {
      DeletedSeries = deletedSeries;
      HorizontalAlignment = horizontalAlignment;
      Key = key;
      LocalizationInfo = localizationInfo;
      Modifiers = modifiers;
      PlotKey = plotKey;
      Position = position;
      SortingMode = sortingMode;
      TagCollection = tagCollection;
      Version = version;
   }

   /// <summary>
   /// Icon and Name are the same for every legend, are not stored, and are not registered in the
   /// Serializer.
   /// </summary>
   public AbstractIcons Icon => AbstractIcons.GraphIcon;

   public string Name => "Legend";
   /// <summary>
   /// Keys of series the legend leaves out; the hash code skips this array when it is a default
   /// (uninitialized) ImmutableArray.
   /// </summary>
   public ImmutableArray<SeriesKey> DeletedSeries { get; }
   public HorizontalAlignment HorizontalAlignment { get; }

   public PageObjectKey Key { get; }

   public LocalizationInfo LocalizationInfo { get; }
   public ModifierCollection Modifiers { get; }
   public PlotDefinitionKey PlotKey { get; }
   public IPositionDefinition Position { get; }

   public LegendSortingMode SortingMode { get; }
   public TagCollection TagCollection { get; }

   public ObjectVersion Version { get; }

   /// <inheritdoc />
   public bool Equals(ChartLegendObject? other)
   {
      // Same instance short-cuts the ten-member comparison.
      if (ReferenceEquals(this, other)) return true;

      if (other is not null)
      {
         // DeletedSeries is compared element by element, and GetHashCode adds its elements one by
         // one, so equal legends holding different arrays hash the same.
         return other.Key.Equals(Key) &&
                other.Position.Equals(Position) &&
                other.Modifiers.Equals(Modifiers) &&
                other.PlotKey.Equals(PlotKey) &&
                other.SortingMode.Equals(SortingMode) &&
                other.Version.Equals(Version) &&
                other.DeletedSeries.SequenceEqual(DeletedSeries) &&
                other.TagCollection.Equals(TagCollection) &&
                other.HorizontalAlignment.Equals(HorizontalAlignment) &&
                other.LocalizationInfo.Equals(LocalizationInfo);
      }

      // A null other is never equal.
      return false;
   }

   /// <inheritdoc />
   public bool Equals(IPageObject? other)
   {
      // Any page object that is not a ChartLegendObject becomes null through the cast and so
      // compares as not equal.
      return Equals(other as ChartLegendObject);
   }

   public override bool Equals(object? obj)
   {
      return Equals(obj as ChartLegendObject);
   }

   /// <summary>
   /// Combines the deleted series one by one first and then the other nine members in a fixed
   /// order, matching the members Equals compares.
   /// </summary>
   public override int GetHashCode()
   {
      var hashCode = new HashCode();
      // Enumerating a default ImmutableArray throws, so this guard lets a legend with a default
      // array still produce a hash.
      if (!DeletedSeries.IsDefault)
         foreach (var series in DeletedSeries) hashCode.Add(series);
      hashCode.Add(Key);
      hashCode.Add(Modifiers);
      hashCode.Add(PlotKey);
      hashCode.Add(Position);
      hashCode.Add(LocalizationInfo);
      hashCode.Add(SortingMode);
      hashCode.Add(TagCollection);
      hashCode.Add(Version);
      hashCode.Add(HorizontalAlignment);
      return hashCode.ToHashCode();
   }

   /// <inheritdoc />
   public bool IsDataEqual(IPageObject? other)
   {
      // Data equality is full equality here, so two legends differing only in Key are not
      // data-equal.
      return Equals(other);
   }

   /// <summary>
   /// Replaces the deleted-series list; the caller's array is stored as is, including an empty or
   /// default one.
   /// </summary>
   public ChartLegendObject WithDeletedSeries(ImmutableArray<SeriesKey> deletedSeries)
   {
      return new ChartLegendObject(
         Key,
         PlotKey,
         Position,
         Modifiers,
         TagCollection,
         deletedSeries,
         SortingMode,
         Version,
         LocalizationInfo,
         HorizontalAlignment);
   }

   public ChartLegendObject WithHorizontalAlignment(HorizontalAlignment horizontalAlignment)
   {
      return new ChartLegendObject(
         Key,
         PlotKey,
         Position,
         Modifiers,
         TagCollection,
         DeletedSeries,
         SortingMode,
         Version,
         LocalizationInfo,
         horizontalAlignment);
   }

   /// <inheritdoc />
   IPageObject IPageObject.WithKey(PageObjectKey key)
   {
      return WithKey(key);
   }

   /// <inheritdoc cref="IPageObject.WithKey" />
   public ChartLegendObject WithKey(PageObjectKey key)
   {
      return new ChartLegendObject(
         key,
         PlotKey,
         Position,
         Modifiers,
         TagCollection,
         DeletedSeries,
         SortingMode,
         Version,
         LocalizationInfo,
         HorizontalAlignment);
   }

   /// <inheritdoc />
   IPageObject IPageObject.WithLocalizationInfo(LocalizationInfo localizationInfo)
   {
      return WithLocalizationInfo(localizationInfo);
   }

   /// <inheritdoc cref="IPageObject.WithLocalizationInfo" />
   public ChartLegendObject WithLocalizationInfo(LocalizationInfo localizationInfo)
   {
      return new ChartLegendObject(
         Key,
         PlotKey,
         Position,
         Modifiers,
         TagCollection,
         DeletedSeries,
         SortingMode,
         Version,
         localizationInfo,
         HorizontalAlignment);
   }

   /// <inheritdoc />
   IModifiablePageObject IModifiablePageObject.WithModifiers(ModifierCollection modifiers)
   {
      return WithModifiers(modifiers);
   }

   /// <inheritdoc cref="IModifiablePageObject.WithModifiers" />
   public ChartLegendObject WithModifiers(ModifierCollection modifiers)
   {
      return new ChartLegendObject(
         Key,
         PlotKey,
         Position,
         modifiers,
         TagCollection,
         DeletedSeries,
         SortingMode,
         Version,
         LocalizationInfo,
         HorizontalAlignment);
   }

   /// <inheritdoc />
   public IPageObject WithPlotKey(PlotDefinitionKey key)
   {
      // Unlike the other public With methods, this one returns the IPageObject interface type, so
      // callers need a cast to keep ChartLegendObject members.
      return new ChartLegendObject(
         Key,
         key,
         Position,
         Modifiers,
         TagCollection,
         DeletedSeries,
         SortingMode,
         Version,
         LocalizationInfo,
         HorizontalAlignment);
   }

   /// <inheritdoc />
   IPageObject IPageObject.WithPosition(IPositionDefinition position)
   {
      return WithPosition(position);
   }

   /// <inheritdoc cref="IPageObject.WithPosition" />
   public ChartLegendObject WithPosition(IPositionDefinition position)
   {
      return new ChartLegendObject(
         Key,
         PlotKey,
         position,
         Modifiers,
         TagCollection,
         DeletedSeries,
         SortingMode,
         Version,
         LocalizationInfo,
         HorizontalAlignment);
   }

   /// <summary>
   /// Changes only the sorting mode; the deleted series and every other value carry over.
   /// </summary>
   public ChartLegendObject WithSortingMode(LegendSortingMode sortingMode)
   {
      return new ChartLegendObject(
         Key,
         PlotKey,
         Position,
         Modifiers,
         TagCollection,
         DeletedSeries,
         sortingMode,
         Version,
         LocalizationInfo,
         HorizontalAlignment);
   }

   /// <inheritdoc />
   IModifiablePageObject IModifiablePageObject.WithTagCollection(TagCollection tagCollection)
   {
      return WithTagCollection(tagCollection);
   }

   /// <inheritdoc cref="IModifiablePageObject.WithTagCollection" />
   public ChartLegendObject WithTagCollection(TagCollection tagCollection)
   {
      return new ChartLegendObject(
         Key,
         PlotKey,
         Position,
         Modifiers,
         tagCollection,
         DeletedSeries,
         SortingMode,
         Version,
         LocalizationInfo,
         HorizontalAlignment);
   }

   /// <summary>
   /// Replaces the whole version value; to change one flag, derive the new version from Version
   /// first.
   /// </summary>
   public ChartLegendObject WithVersion(ObjectVersion version)
   {
      return new ChartLegendObject(
         Key,
         PlotKey,
         Position,
         Modifiers,
         TagCollection,
         DeletedSeries,
         SortingMode,
         version,
         LocalizationInfo,
         HorizontalAlignment);
   }

   /// <summary>
   /// The numbers passed to RegisterMember are the stored format, so an index must never be reused
   /// for a different type; SkipConstructor means members are filled without running the
   /// constructor.
   /// </summary>
   public sealed class Serializer : CompositeSerializer<ChartLegendObject>
   {
      protected override void Configure()
      {
         SkipConstructor = true;
         this.RegisterMember(0, p => p.Key);
         // Slot 1 is kept reserved so old data holding it still reads; its value is ignored.
         this.RegisterObsolete(1);
         this.RegisterMember(2, p => p.PlotKey);
         // Slots 3, 4, 7, 11 and 13 only carry older shapes of position, modifiers, version and
         // localization, and Migrate turns them into slots 10, 5, 14 and 12.
         this.RegisterMigration<IPositionDefinition>(3);
         this.RegisterMigration<ImmutableArray<IModifier>>(4);
         this.RegisterMember(5, p => p.Modifiers);

         this.RegisterMember(6, p => p.TagCollection);

         this.RegisterMigration<int>(7);
         this.RegisterMember(8, p => p.DeletedSeries);
         this.RegisterMember(9, p => p.SortingMode);
         this.RegisterMember(10, p => p.Position);

         this.RegisterMigration<Maybe<LocalizationInfo>>(11);
         this.RegisterMember(12, p => p.LocalizationInfo);
         this.RegisterMigration<ChartLegendObjectVersion>(13);
         this.RegisterMember(14, p => p.Version);
         this.RegisterMember(15, p => p.HorizontalAlignment);
      }


      /// <summary>
      /// Runs after reading; each block fills a current member only when the stored data did not
      /// set it, so data already in the new shape passes through untouched.
      /// </summary>
      protected override void Migrate(IMigrationMessage message)
      {
         const uint modifiersOldIndex = 4;
         const uint modifiersIndex = 5;
         // Wraps the old raw modifier array from slot 4 into a ModifierCollection when slot 5 is
         // absent.
         if (!message.IsExplicitlySet(modifiersIndex))
         {
            var modifierCollection = new ModifierCollection(
               message.GetMemberValue<ImmutableArray<IModifier>>(modifiersOldIndex)
            );
            message.OverwriteValue(modifiersIndex, modifierCollection);
         }

         // Tags, deleted series and sorting mode get the same defaults the Create methods use.
         message.SetMigrationDefaultValue(6, TagCollection.Create());
         message.SetMigrationDefaultValue(8, ImmutableArray<SeriesKey>.Empty);
         message.SetMigrationDefaultValue(9, LegendSortingMode.Visual);
         // An old custom position has its width widened by four percent, so bounds 200 wide become
         // 208; an old non-custom position is kept as is, and with no position at all a 200 by 400
         // box at 10,10 is used.
         if (!message.IsExplicitlySet(10))
         {
            IPositionDefinition positionDefinition;
            if (message.IsExplicitlySet(3))
            {
               positionDefinition = message.GetMemberValue<IPositionDefinition>(3);
               if (positionDefinition is CustomPositionDefinition custom)
               {
                  positionDefinition = CustomPositionDefinition.Create(
                     custom.Bounds.WithWidth(custom.Bounds.Width * 1.04));
               }
            }
            else
            {
               positionDefinition = CustomPositionDefinition.Create(new Rectangle(10, 10, 200, 400));
            }

            message.OverwriteValue(10, positionDefinition);
         }

         // Prefers slot 12, then a present value in the older optional slot 11, and otherwise the
         // current culture of the machine reading the data, so the result can differ between
         // machines.
         if (!message.IsExplicitlySet(12))
         {
            if (!message.IsExplicitlySet(11))
            {
               message.OverwriteValue(12, LocalizationInfo.FromCulture(CultureInfo.CurrentCulture));
            }
            else
            {
               var maybeLocalizationInfo = message.GetMemberValue<Maybe<LocalizationInfo>>(11);
               if (maybeLocalizationInfo.HasValue)
               {
                  message.OverwriteValue(12, maybeLocalizationInfo.Value);
               }
               else
               {
                  message.OverwriteValue(12, LocalizationInfo.FromCulture(CultureInfo.CurrentCulture));
               }
            }
         }

         // A missing version ends as Empty, not CurrentVersion, so old legends without version
         // data keep the original series order.
         if (!message.IsExplicitlySet(14))
         {
            var objectVersion = ObjectVersion.Empty;
            if (message.IsExplicitlySet(13))
            {
               // The flag struct from slot 13 maps one to one onto the two ObjectVersion flags.
               var oldObjectVersion = message.GetMemberValue<ChartLegendObjectVersion>(13);
               if (oldObjectVersion.ReverseSeriesOrder)
                  objectVersion = objectVersion.Enable(ObjectVersionFlag.ReverseSeriesOrder);
               if (oldObjectVersion.RenderSvg)
                  objectVersion = objectVersion.Enable(ObjectVersionFlag.RenderSvg);
            }
            else if (message.IsExplicitlySet(7))
            {
               // The older integer version is cumulative: 1 enables ReverseSeriesOrder, 2 or more
               // enables it and RenderSvg, and 0 or less leaves Empty.
               var oldVersion = message.GetMemberValue<int>(7);
               if (oldVersion > 0)
                  objectVersion = objectVersion.Enable(ObjectVersionFlag.ReverseSeriesOrder);
               if (oldVersion > 1)
                  objectVersion = objectVersion.Enable(ObjectVersionFlag.RenderSvg);
            }

            message.OverwriteValue(14, objectVersion);
         }

         // Data written before alignment existed gets the default HorizontalAlignment, matching
         // the Create default.
         message.SetMigrationDefaultValue(15, default(HorizontalAlignment));
      }
   }
}
