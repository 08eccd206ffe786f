using System.Diagnostics;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

/// <summary>
/// Immutable row or column definition; equality covers Key, Name and IsVisible.
/// </summary>
[DebuggerDisplay("{DebuggerDisplay, nq}")]
public sealed class DataDimensionDefinition :
    IDataEquatable<DataDimensionDefinition>,
    ITabularDataDimension
{
    public DataDimensionDefinition(DataDimensionKey key, string name, bool isVisible)
    {
        IsVisible = isVisible;
        Key = key;
        Name = name;
    }

    private string DebuggerDisplay => $"{Name}, Data = [{Key.Id}], IsVisible = [{IsVisible}]";

    /// <inheritdoc cref="ITabularDataDimension.IsVisible"/>
    public bool IsVisible { get; }

    /// <inheritdoc cref="ITabularDataDimension.Key"/>
    public DataDimensionKey Key { get; }

    /// <inheritdoc cref="ITabularData.Name"/>
    public string Name { get; }

    /// <inheritdoc cref="ITabularDataDimension.Key"/>
    public DataDimensionKey TabularKey => Key;

    /// <inheritdoc cref="ITabularDataDimension.IsVisible"/>
    bool ITabularDataDimension.IsVisible => IsVisible;

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <returns>
    /// true if the specified object is equal to the current object; otherwise, false.
    /// </returns>
    /// <param name="other">The object to compare with the current object. </param><filterpriority>1</filterpriority>
    public bool Equals(DataDimensionDefinition? other)
    {
        if (ReferenceEquals(this, other))
            return true;

        if (other is null)
            return false;

        // Key, Name and IsVisible all count here, while GetHashCode uses Key alone, so equal
        // definitions share a hash and ones differing only in Name or IsVisible collide but stay
        // unequal.
        return Key.Equals(other.Key)
            && Name.Equals(other.Name)
            && IsVisible.Equals(other.IsVisible);
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <returns>
    /// true if the specified object is equal to the current object; otherwise, false.
    /// </returns>
    /// <param name="obj">The object to compare with the current object. </param><filterpriority>2</filterpriority>
    public override bool Equals(object? obj) => Equals(obj as DataDimensionDefinition);

    /// <summary>
    /// Serves as a hash function for a particular type.
    /// </summary>
    /// <returns>
    /// A hash code for the current <see cref="T:System.Object"/>.
    /// </returns>
    /// <filterpriority>2</filterpriority>
    public override int GetHashCode() => Key.GetHashCode();

    /// <summary>
    /// Determines whether this instance is data equal to the specified other.
    /// </summary>
    /// <param name="other">The other.</param>
    public bool IsDataEqual(DataDimensionDefinition? other) => Equals(other);

    /// <inheritdoc cref="IDataEquatable{T}.IsDataEqual"/>
    public bool IsDataEqual(ITabularDataDimension other)
        => other is DataDimensionDefinition t && Equals(t);

    #region Serialization

    public sealed class Serializer : CompositeSerializer<DataDimensionDefinition>
    {
        protected override void Configure()
        {
            // Instances are filled member by member instead of through the constructor.
            SkipConstructor = true;
            RegisterMember<DataDimensionKey>(0, nameof(Key));
            RegisterMember<string>(1, nameof(Name));
            // Index 2 stays registered as obsolete rather than reassigned, so IsVisible keeps
            // index 3.
            RegisterObsolete(2);
            RegisterMember<bool>(3, nameof(IsVisible));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            base.Migrate(message);
            // Payloads without member 3 load with IsVisible set to true.
            message.SetMigrationDefaultValue(3, true);
        }
    }

    #endregion
}
