using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Library.Extensions;
using Dratanor.Library.Serializable.Migrators;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// Saved fields are StructureKey (0), DataKey (1), the old bool visibility (2) and IsVisible (3).
/// </summary>
public sealed class ChartCategoryDefinition : IEquatable<ChartCategoryDefinition>, ITabularDataDimension
{
   /***********
     * PUBLIC CONSTRUCTORS
     */

   public static ChartCategoryDefinition Create(StructureDimensionKey structureKey, DataDimensionKey dataKey)
   {
      // Null visibility means not set; through ITabularDataDimension it reads as visible.
      return new ChartCategoryDefinition(structureKey, dataKey, null);
   }

   public ChartCategoryDefinition(StructureDimensionKey structureKey, DataDimensionKey dataKey, bool? isVisible)
   {
      StructureKey = structureKey;
      DataKey = dataKey;
      IsVisible = isVisible;
   }

   /***********
     * PUBLIC PROPERTIES
     */
   public StructureDimensionKey StructureKey { get; }
   public DataDimensionKey DataKey { get; }
   public bool? IsVisible { get; }


   /// <inheritdoc />
   public DataDimensionKey TabularKey => DataKey;

   /// <summary>
   /// An unset visibility counts as visible for tabular use.
   /// </summary>
   bool ITabularDataDimension.IsVisible => IsVisible.GetValueOrDefault(true);


   /***********
     * IMPLEMENTED INTERFACE METHODS
     */

   /// <inheritdoc />
   public bool Equals(ChartCategoryDefinition? other)
   {
      if (ReferenceEquals(this, other)) return true;

      // This == is reference comparison on the class type, so it is only a null check.
      if (other == null) return false;

      return other.StructureKey == StructureKey &&
             other.DataKey == DataKey &&
             other.IsVisible == IsVisible;
   }

   public override bool Equals(object? obj)
   {
      return Equals(obj as ChartCategoryDefinition);
   }

   /// <inheritdoc />
   public bool IsDataEqual(ITabularDataDimension? other)
   {
      return Equals(other as ChartCategoryDefinition);
   }

   public override int GetHashCode()
   {
      // IsVisible is left out of the hash. This is allowed because objects that differ only in
      // visibility may share a hash, while equality still compares it.
      return HashCode.Combine(StructureKey, DataKey);
   }

   /***********
     * PUBLIC METHODS
     */

   /// <summary>
   /// Gets a copy of the category definition where the data key has been changed to the requested value.
   /// </summary>
   /// <param name="dataKey">The new data key.</param>
   public ChartCategoryDefinition WithDataKey(DataDimensionKey dataKey)
   {
      return new ChartCategoryDefinition(StructureKey, dataKey, IsVisible);
   }

   /// <summary>
   /// Gets a copy of the category definition where the visibility has been changed to the
   /// requested value.
   /// </summary>
   /// <param name="isVisible">Whether the category should be visible.</param>
   public ChartCategoryDefinition WithIsVisible(bool? isVisible)
   {
      return new ChartCategoryDefinition(StructureKey, DataKey, isVisible);
   }

   /***********
     * CLASSES
     */
   public sealed class Serializer : CompositeSerializer<ChartCategoryDefinition>
   {
      protected override void Configure()
      {
         SkipConstructor = true;
         this.RegisterMember(0, p => p.StructureKey);
         this.RegisterMember(1, p => p.DataKey);

         // Member 2 is the older non-null bool form of visibility, read only during loading.
         this.RegisterMigration<bool>(2);
         this.RegisterMember(3, p => p.IsVisible);
      }

      protected override void Migrate(IMigrationMessage message)
      {
         // The old value is used only when the new member 3 is missing, so saved data that already
         // has 3 keeps it.
         if (message.IsExplicitlySet(2) && !message.IsExplicitlySet(3))
         {
            message.Migrate<bool, bool?>(2, 3, x => x);
         }
      }
   }
}
