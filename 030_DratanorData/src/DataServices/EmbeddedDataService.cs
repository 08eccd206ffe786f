/*
 * Represents a data service whose payload is an EmbeddedData, carried with its key and editor
 * data. Instances never change: each With method returns a copy with one part replaced, and the
 * explicit interface members forward to those typed methods. Equality compares key, data through
 * IsDataEqual, and editor data, and the nested serializer maps these parts to numbered slots.
 */
using System;

using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.DataServices;

public sealed class EmbeddedDataService : IDataServiceWithEditorData, IDataEquatable<IDataService>, IEquatable<EmbeddedDataService>
{
    /// <summary>
    /// One object shared by every instance and returned by MetaData.
    /// </summary>
    private static readonly DataServiceMetaData s_metaData = new("PowerPoint", AbstractIcons.ExcelIcon);

    public static EmbeddedDataService Create(DataServiceKey key, EmbeddedData data)
    {
        return new(key, data, EmbeddedDataServiceEditorData.Empty);
    }

    private EmbeddedDataService(DataServiceKey key, EmbeddedData data, IDataServiceEditorData editorData)
    {
        Key = key;
        Data = data;
        EditorData = editorData;
    }

    IData IDataService.Data => Data;

    public EmbeddedData Data { get; }

    public IDataServiceEditorData EditorData { get; }

    public DataServiceKey Key { get; }

    public DataServiceMetaData MetaData => s_metaData;

    IDataService IDataServiceWithEditorData.WithEditorData(IDataServiceEditorData editorData)
    {
        return WithEditorData(editorData);
    }

    IDataService IDataService.WithKey(DataServiceKey key)
    {
        return WithKey(key);
    }

    public bool Equals(EmbeddedDataService? other)
    {
        // The class declares no == operator, so this compares references.
        if (this == other)
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return other.Key == Key && other.Data.IsDataEqual(Data) && other.EditorData.Equals(EditorData);
    }

    public override bool Equals(object? obj)
    {
        return obj is EmbeddedDataService other && Equals(other);
    }

    /// <summary>
    /// Data is left out of the hash; equal instances share Key and EditorData, so their hashes
    /// still match.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(Key, EditorData);
    }

    public bool IsDataEqual(IDataService? other)
    {
        return other is EmbeddedDataService otherService && Equals(otherService);
    }

    public EmbeddedDataService WithData(EmbeddedData data)
    {
        // Returns this instance only for the very same Data object; an equal but distinct object
        // still produces a copy.
        if (ReferenceEquals(Data, data))
        {
            return this;
        }

        return new EmbeddedDataService(Key, data, EditorData);
    }

    /// <summary>
    /// Unlike WithData and WithKey, this always builds a new instance, even when given the current
    /// editor data.
    /// </summary>
    public EmbeddedDataService WithEditorData(IDataServiceEditorData editorData)
    {
        return new EmbeddedDataService(Key, Data, editorData);
    }

    public EmbeddedDataService WithKey(DataServiceKey key)
    {
        if (Key == key)
        {
            return this;
        }

        return new EmbeddedDataService(key, Data, EditorData);
    }

    public sealed class Serializer : CompositeSerializer<EmbeddedDataService>
    {
        protected override void Configure()
        {
            base.SkipConstructor = true;

            base.RegisterMember<DataServiceKey>(0, nameof(Key));
            base.RegisterMember<EmbeddedData>(1, nameof(Data));
            // Slots 2 and 3 stay registered as obsolete, so editor data keeps index 4.
            base.RegisterObsolete(2);
            base.RegisterObsolete(3);
            base.RegisterMember<IDataServiceEditorData>(4, nameof(EditorData));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Supplies EmbeddedDataServiceEditorData.Empty for slot 4 during migration, the same
            // value Create uses for new instances.
            message.SetMigrationDefaultValue(4, EmbeddedDataServiceEditorData.Empty);
        }
    }
}
