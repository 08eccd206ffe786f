/*
 * Holds a key and embedded data as a fixed, non-connected data service that carries no editor
 * data. Like the SQL service it never changes after construction. WithData and WithKey return the
 * same instance when nothing differs, and a nested serializer assigns the members to numbered
 * slots.
 */
using System;
using System.Text.Json.Serialization;

using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Serialization.Composites;
using Dratanor.Serialization.CompositeSerializer;

namespace Dratanor.Data.DataServices;

public sealed class StaticDataService : IDataService
{
    private static readonly DataServiceMetaData s_metaData = new DataServiceMetaData("Static", AbstractIcons.Table);

    public static StaticDataService Create(DataServiceKey key, EmbeddedData data)
        => new StaticDataService(key, data);

    public StaticDataService(DataServiceKey key, EmbeddedData data)
    {
        Key  = key;
        // Null data is rejected here, so Equals and IsDataEqual may use Data without null checks.
        Data = data ?? throw new ArgumentNullException(nameof(data));
    }

    IData IDataService.Data => Data;

    public EmbeddedData Data { get; }
    public DataServiceKey Key { get; }
    public DataServiceMetaData MetaData => s_metaData;

    IDataService IDataService.WithKey(DataServiceKey key) => WithKey(key);
    public bool Equals(StaticDataService? other)
    {
        if (ReferenceEquals(this, other))
            return true;
        if (other is not null)
        {
            // Full equality uses Data.Equals, whereas IsDataEqual below uses the data's own
            // IsDataEqual comparison.
            if (Key.Equals(other.Key))
                return Data.Equals(other.Data);
        }
        return false;
    }

    public override bool Equals(object? obj) => Equals(obj as StaticDataService);
    /// <summary>
    /// Only the key is hashed, which stays consistent with Equals, since equal services share a
    /// key.
    /// </summary>
    public override int GetHashCode() => Key.GetHashCode();
    public bool IsDataEqual(IDataService? other)
    {
        if (ReferenceEquals(this, other))
            return true;
        if (other is not StaticDataService)
            return false;
        return other.Key == Key && other.Data.IsDataEqual(Data);
    }
    public StaticDataService WithData(EmbeddedData data)
    {
        if (ReferenceEquals(Data, data))
            return this;
        return new StaticDataService(Key, data);
    }

    public StaticDataService WithKey(DataServiceKey key)
    {
        if (Key == key)
            return this;
        return new StaticDataService(key, Data);
    }

    [Serializer(typeof(CompositeSerializerGenerator))]
    public sealed class Serializer : CompositeSerializer<StaticDataService>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<DataServiceKey>(0, nameof(Key));
            RegisterMember<EmbeddedData>(1, nameof(Data));
            // Slot 2 is marked obsolete so the existing slot numbers keep their meaning.
            RegisterObsolete(2);
        }
    }
}
