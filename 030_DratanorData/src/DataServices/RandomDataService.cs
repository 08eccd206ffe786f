/*
 * Holds composite data for a random data service under a key, as an immutable connected data
 * service without editor data. The With methods return the same instance when the data reference
 * or key is unchanged. Any two random services count as the same source, and equality combines the
 * key with the data.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.DataServices;

public sealed class RandomDataService : IConnectedDataService, IEquatable<RandomDataService>
{
    private static readonly DataServiceMetaData s_metaData = new("Random", AbstractIcons.DSS_BASELINE);

    public sealed class Serializer : CompositeSerializer<RandomDataService>
    {
        protected override void Configure()
        {
            this.SkipConstructor = true;
            RegisterMember<DataServiceKey>(0, nameof(Key));
            RegisterMember<CompositeData>(1, nameof(Data));
            // Slot 2 stays reserved as obsolete, so a new member must take another index.
            RegisterObsolete(2);
        }
    }

    public RandomDataService(DataServiceKey key, CompositeData data)
    {
        Key = key;
        // A null CompositeData is rejected here, which lets the other members use Data without
        // null checks.
        Data = data ?? throw new ArgumentNullException(nameof(data));
    }

    public DataServiceKey Key { get; }

    public DataServiceMetaData MetaData => s_metaData;

    public CompositeData Data { get; }

    IData IDataService.Data => Data;

    public static RandomDataService Create(DataServiceKey key, CompositeData data) => new(key, data);

    #region IConnectedDataService Implementation

    public ExternalData GetExternalData() => Data.GetExternalData();

    public IConnectedDataService WithExternalData(ExternalData externalData)
    {
        var data = Data.WithExternalData(externalData);
        return WithData(data);
    }

    public bool IsSourceDefinitionEqual(IConnectedDataService? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // No definition is compared, so any other RandomDataService counts as the same source
        // regardless of its key or data.
        return other is RandomDataService;
    }

    #endregion IConnectedDataService Implementation

    #region IDataService Implementation

    IDataService IDataService.WithKey(DataServiceKey key) => WithKey(key);

    #region IDataService Equatable Implementation

    /// <summary>
    /// Any other type becomes null through the as cast, which the typed Equals then reports as
    /// false.
    /// </summary>
    public override bool Equals(object? obj) => Equals(obj as RandomDataService);

    public override int GetHashCode() => Key.GetHashCode();

    public bool Equals(RandomDataService? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not null)
        {
            if (Key.Equals(other.Key))
            {
                // This compares the data with Equals, whereas IsDataEqual below compares it with
                // the composite data's IsDataEqual.
                return Data.Equals(other.Data);
            }
        }

        return false;
    }

    public bool IsDataEqual(IDataService? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not RandomDataService)
        {
            return false;
        }

        // Key and data are read through the IDataService members, so the other service needs no
        // cast.
        return other.Key == Key && other.Data.IsDataEqual(Data);
    }

    #endregion IDataService Equatable Implementation

    #endregion IDataService Implementation

    #region With

    public RandomDataService WithData(CompositeData data)
    {
        if (ReferenceEquals(Data, data))
        {
            return this;
        }

        return new RandomDataService(Key, data);
    }

    public RandomDataService WithKey(DataServiceKey key)
    {
        if (Key == key)
        {
            return this;
        }

        return new RandomDataService(key, Data);
    }

    #endregion With
}
