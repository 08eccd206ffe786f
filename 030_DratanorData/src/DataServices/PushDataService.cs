/*
 * Holds composite data pushed in from outside, with a key and editor layout data, as an immutable
 * connected data service. Each With method returns a new instance, or the same one when the data
 * or key is unchanged. With no separate source definition, IsSourceDefinitionEqual falls back on
 * full equality.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.DataServices;

public sealed class PushDataService : IConnectedDataService, IEquatable<PushDataService>, IDataServiceWithEditorData
{
    private static readonly DataServiceMetaData s_metaData = new("Push", AbstractIcons.SLD_REFERENCE_MODEL);

    public sealed class Serializer : CompositeSerializer<PushDataService>
    {
        protected override void Configure()
        {
            // Members are bound by these indices, so renumbering them would load saved Key, Data
            // and EditorData into the wrong members.
            this.SkipConstructor = true;
            RegisterMember<DataServiceKey>(0, nameof(Key));
            RegisterMember<CompositeData>(1, nameof(Data));
            RegisterMember<IDataServiceEditorData>(2, nameof(EditorData));
        }
    }

    public PushDataService(
        DataServiceKey key,
        CompositeData data,
        IDataServiceEditorData editorData)
    {
        Key = key;
        Data = data;
        EditorData = editorData;
    }

    public IDataServiceEditorData EditorData { get; }

    public DataServiceKey Key { get; }

    public DataServiceMetaData MetaData => s_metaData;

    public CompositeData Data { get; }

    IData IDataService.Data => Data;

    public static PushDataService Create(DataServiceKey key, CompositeData data) =>
        new(key, data, EmbeddedDataServiceEditorData.Empty);

    /// <summary>
    /// The external data is wrapped as overridable data inside a new CompositeData, so a service
    /// can start from pushed data alone.
    /// </summary>
    public static PushDataService Create(DataServiceKey key, ExternalData externalData) =>
        new(key, new(new ExternalOverridableData(externalData)), EmbeddedDataServiceEditorData.Empty);

    #region IDataServiceWithEditorData Implementation

    IDataService IDataServiceWithEditorData.WithEditorData(IDataServiceEditorData editorData) =>
        WithEditorData(editorData);

    #endregion IDataServiceWithEditorData Implementation

    #region IConnectedDataService Implementation

    public ExternalData GetExternalData() => Data.GetExternalData();

    public IConnectedDataService WithExternalData(ExternalData externalData)
    {
        var data = Data.WithExternalData(externalData);
        return WithData(data);
    }

    /// <summary>
    /// The argument is typed as IConnectedDataService, so this binds to Equals(object), and only
    /// another PushDataService with equal key, data and editor data counts as the same source.
    /// </summary>
    public bool IsSourceDefinitionEqual(IConnectedDataService? other) => Equals(other);

    #endregion IConnectedDataService Implementation

    #region IDataService Implementation

    IDataService IDataService.WithKey(DataServiceKey key) => WithKey(key);

    #region IDataService Equatable Implementation

    public override bool Equals(object? obj) => obj is PushDataService service && Equals(service);

    /// <summary>
    /// Only the key is hashed, and since Equals also compares the key, equal services share a hash.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Key);

    public bool Equals(PushDataService? other)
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
            other.Data.IsDataEqual(Data) &&
            other.EditorData.Equals(EditorData);
    }

    public bool IsDataEqual(IDataService? other) => other is PushDataService service && Equals(service);

    #endregion IDataService Equatable Implementation

    #endregion IDataService Implementation

    #region With

    public PushDataService WithData(CompositeData data)
    {
        if (ReferenceEquals(Data, data))
        {
            return this;
        }

        // EditorData is carried over unchanged, so layout edits survive a data refresh through
        // WithExternalData.
        return new PushDataService(Key, data, EditorData);
    }

    public PushDataService WithKey(DataServiceKey key)
    {
        if (Key == key)
        {
            return this;
        }

        return new PushDataService(key, Data, EditorData);
    }

    public PushDataService WithEditorData(IDataServiceEditorData editorData) =>
        new(Key, Data, editorData);

    #endregion With
}
