/*
 * Wraps composite data imported through a JSON import definition, together with a key and editor
 * layout data, as an immutable connected data service. Each With method returns a new instance, or
 * the same one when nothing changed, and the explicit interface members forward to these typed
 * versions. Equality covers all four members, while IsSourceDefinitionEqual looks only at the
 * import definition.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Json;
using Dratanor.Library.Meta;
using Dratanor.Serialization.Composites;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Data.DataServices;

[ExcludeFromCodeCoverage]
public sealed class JsonDataService : IConnectedDataService, IEquatable<JsonDataService>, IDataServiceWithEditorData
{
    private static readonly DataServiceMetaData s_metaData = new("Json", AbstractIcons.SLD_REFERENCE_MODEL);

    public sealed class Serializer : CompositeSerializer<JsonDataService>
    {
        protected override void Configure()
        {
            // Members are bound by index and slot 3 stays reserved through RegisterObsolete, so a
            // new member must take a fresh index such as 5.
            this.SkipConstructor = true;
            RegisterMember<DataServiceKey>(0, nameof(Key));
            RegisterMember<IJsonImportDefinition>(1, nameof(Definition));
            RegisterMember<CompositeData>(2, nameof(Data));
            RegisterObsolete(3);
            RegisterMember<IDataServiceEditorData>(4, nameof(EditorData));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Supplies EmbeddedDataServiceEditorData.Empty as the migration default for member 4,
            // so services read without editor data still get an EditorData that Equals can call
            // into.
            message.SetMigrationDefaultValue(4, EmbeddedDataServiceEditorData.Empty);
        }
    }

    public JsonDataService(
        DataServiceKey key,
        IJsonImportDefinition definition,
        CompositeData data,
        IDataServiceEditorData editorData)
    {
        Key = key;
        Definition = definition;
        Data = data;
        EditorData = editorData;
    }

    public IDataServiceEditorData EditorData { get; }

    public DataServiceKey Key { get; }
    public IJsonImportDefinition Definition { get; }

    public DataServiceMetaData MetaData => s_metaData;
    public CompositeData Data { get; }

    IData IDataService.Data => Data;

    public static JsonDataService Create(
        DataServiceKey key,
        IJsonImportDefinition definition,
        CompositeData data) =>
        new(key, definition, data, EmbeddedDataServiceEditorData.Empty);

    #region IDataServiceWithEditorData Implementation

    IDataService IDataServiceWithEditorData.WithEditorData(IDataServiceEditorData editorData) =>
        WithEditorData(editorData);

    #endregion IDataServiceWithEditorData Implementation

    #region IConnectedDataService Implementation

    public ExternalData GetExternalData() => Data.GetExternalData();

    public IConnectedDataService WithExternalData(ExternalData externalData)
    {
        // Only the external part of the composite data is replaced, and WithData returns this same
        // service when CompositeData hands back the same instance.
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

        if (other is not JsonDataService otherJsonDataService)
        {
            return false;
        }

        // Key, Data and EditorData are ignored here, so two services with different keys but equal
        // definitions count as the same source.
        return Definition.Equals(otherJsonDataService.Definition);
    }

    #endregion IConnectedDataService Implementation

    #region IDataService Implementation

    IDataService IDataService.WithKey(DataServiceKey key) => WithKey(key);

    #region IDataService Equatable Implementation

    public override bool Equals(object? obj) => obj is JsonDataService service && Equals(service);

    /// <summary>
    /// Data and EditorData are left out of the hash, but Key and Definition are both checked in
    /// Equals, so equal services still hash alike.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Key, Definition);

    public bool Equals(JsonDataService? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return
            other.Key == Key &&
            other.Definition.Equals(Definition) &&
            other.Data.IsDataEqual(Data) &&
            other.EditorData.Equals(EditorData);
    }

    public bool IsDataEqual(IDataService? other) => other is JsonDataService service && Equals(service);

    #endregion IDataService Equatable Implementation

    #endregion IDataService Implementation

    #region With

    public JsonDataService WithDefinition(IJsonImportDefinition definition)
    {
        if (ReferenceEquals(Definition, definition))
        {
            return this;
        }

        return new JsonDataService(Key, definition, Data, EditorData);
    }

    public JsonDataService WithData(CompositeData data)
    {
        if (ReferenceEquals(Data, data))
        {
            return this;
        }

        return new JsonDataService(Key, Definition, data, EditorData);
    }

    public JsonDataService WithKey(DataServiceKey key)
    {
        if (Key == key)
        {
            return this;
        }

        return new JsonDataService(key, Definition, Data, EditorData);
    }

    /// <summary>
    /// Unlike the other With methods, this one has no same-reference shortcut and always allocates
    /// a new service.
    /// </summary>
    public JsonDataService WithEditorData(IDataServiceEditorData editorData) =>
        new(Key, Definition, Data, editorData);

    #endregion With
}
