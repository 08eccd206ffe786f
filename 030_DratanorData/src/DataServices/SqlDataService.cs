/*
 * Wraps a SQL import definition together with its composite data and editor data as a connected
 * data service. Instances never change after construction. Each With method returns the same
 * instance when nothing differs, or else a copy with one part replaced. External data flows in
 * through WithExternalData, which rebuilds the composite data and then goes through WithData. A
 * nested serializer maps the members to fixed numeric slots.
 */
using System;
using System.Text.Json.Serialization;

using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Serialization.Composites;
using Dratanor.Serialization.CompositeSerializer;

using JetBrains.Annotations;
using Dratanor.Data.Primitives.SqlDatabase;

namespace Dratanor.Data.DataServices;

public sealed class SqlDataService : IConnectedDataService, IDataServiceWithEditorData
{
    private static readonly DataServiceMetaData s_metaData = new DataServiceMetaData("SQL", AbstractIcons.SQL);

    /// <summary>
    /// New services start with the empty embedded editor data.
    /// </summary>
    public static SqlDataService Create(DataServiceKey key, [NotNull] ISqlImportDefinition definition, CompositeData data)
        => new SqlDataService(key, definition, data, EmbeddedDataServiceEditorData.Empty);

    public SqlDataService(DataServiceKey key, [NotNull] ISqlImportDefinition definition, CompositeData data, IDataServiceEditorData editorData)
    {
        Key        = key;
        Definition = definition;
        Data       = data;
        EditorData = editorData;
    }

    IData IDataService.Data => Data;

    public CompositeData                                Data       { get; }
    public ISqlImportDefinition                         Definition { get; }
    public IDataServiceEditorData                       EditorData { get; }
    public DataServiceKey                               Key        { get; }
    public DataServiceMetaData                          MetaData => s_metaData;
    public ExternalData                                 GetExternalData() => Data.GetExternalData();
    IDataService IDataServiceWithEditorData.WithEditorData(IDataServiceEditorData editorData) => WithEditorData(editorData);

    /// <summary>
    /// Compares only the import definitions, so two services with different keys or data still
    /// count as having the same source.
    /// </summary>
    public bool IsSourceDefinitionEqual(IConnectedDataService other)
    {
        if (ReferenceEquals(this, other))
            return true;
        if (other is not SqlDataService sds)
            return false;
        return Definition.Equals(sds.Definition);
    }

    public IConnectedDataService WithExternalData(ExternalData externalData)
    {
        var data = Data.WithExternalData(externalData);
        return WithData(data);
    }

    IDataService IDataService.WithKey(DataServiceKey key) => WithKey(key);
    /// <summary>
    /// Data is compared with IsDataEqual rather than reference equality, while key, definition and
    /// editor data use ordinary equality.
    /// </summary>
    public bool Equals(SqlDataService? other)
    {
        if (ReferenceEquals(this, other))
            return true;
        if (other is null)
            return false;
        return other.Key         == Key                        &&
               other.Definition.Equals(Definition) &&
               other.Data.IsDataEqual(Data)                &&
               other.EditorData.Equals(EditorData);
    }
    public override bool Equals(object? obj) => obj is SqlDataService ds && Equals(ds);
    /// <summary>
    /// The hash covers only Key and Definition, both of which Equals also compares, so equal
    /// services hash alike.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Key, Definition);
    /// <summary>
    /// This is full equality, so a differing key or editor data also makes the data count as
    /// unequal.
    /// </summary>
    public bool IsDataEqual(IDataService? other) => other is SqlDataService ds && Equals(ds);
    /// <summary>
    /// Data and definition are checked by reference, so an equal but distinct object still yields a
    /// new instance. Key, below, is checked by value.
    /// </summary>
    public SqlDataService WithData(CompositeData data)
    {
        if (!ReferenceEquals(Data, data))
            return new SqlDataService(Key, Definition, data, EditorData);
        return this;
    }

    public SqlDataService WithDefinition(ISqlImportDefinition definition)
    {
        if (!ReferenceEquals(Definition, definition))
            return new SqlDataService(Key, definition, Data, EditorData);
        return this;
    }

    public SqlDataService WithKey(DataServiceKey key)
    {
        if (Key != key)
            return new SqlDataService(key, Definition, Data, EditorData);
        return this;
    }

    /// <summary>
    /// Unlike the other With methods, this always allocates a new instance, even when the editor
    /// data is unchanged.
    /// </summary>
    public SqlDataService WithEditorData(IDataServiceEditorData editorData) => new SqlDataService(Key, Definition, Data, editorData);

    [Serializer(typeof(CompositeSerializerGenerator))]
    public sealed class Serializer : CompositeSerializer<SqlDataService>
    {
        protected override void Configure()
        {
            // Slot numbers identify members in stored data. Slot 3 is registered as obsolete
            // rather than reused, so later members keep their numbers.
            SkipConstructor = true;
            RegisterMember<DataServiceKey>(0, nameof(Key));
            RegisterMember<ISqlImportDefinition>(1, nameof(Definition));
            RegisterMember<CompositeData>(2, nameof(Data));
            RegisterObsolete(3);
            RegisterMember<IDataServiceEditorData>(4, nameof(EditorData));
        }
    }
}
