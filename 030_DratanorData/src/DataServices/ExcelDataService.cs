using System;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data.DataServices;

/// <summary>
/// Provides an implementation of <see cref="IDataService"/> using Excel.<br/>
/// <strong>Scope:</strong> A class governing editorial data service implementation
/// with Excel as data origin.
/// </summary>
public sealed class ExcelDataService : IConnectedDataService, IDataEquatable<IDataService>, IEquatable<ExcelDataService>, IDataServiceWithEditorData
{
    /// <summary>
    /// Provides serialization for a single instance of <see cref="ExcelDataService"/>.<br/>
    /// <strong>Scope:</strong> A composite serializer providing compositional object graph details.
    /// </summary>
    /// <remarks>
    /// The sequence of items to be serialized is both <br/>
    ///   (1) mandatory - since serialization shall be simpler, stronger and more robust
    ///       with fewer control parameters
    ///       and <br/>
    ///   (2) append only - since it is intimately tied to the reconstruction of the final data object tree.
    /// <br/>
    /// Item deletion or reordering should only be effented through a migration pattern,
    /// but is rather expected to just cause a broken serialization.
    /// </remarks>
    public sealed class Serializer : CompositeSerializer<ExcelDataService>
    {
        protected override void Configure()
        {
            // Members are assigned straight from the stream without running the constructor, so no
            // constructor logic applies to deserialized instances.
            SkipConstructor = true;
            RegisterMember<DataServiceKey>(0, nameof(Key));
            // Slot 1 only carries the legacy definition into Migrate and is never a member of the
            // live object.
            RegisterMigration<LegacyExcelImportDefinition>(1);
            RegisterMember<CompositeData>(2, nameof(Data));
            RegisterMember<IExcelImportDefinition>(3, nameof(Definition));
            // Slot 4 stays reserved so that slot 5 and any later slots keep their stream
            // positions.
            RegisterObsolete(4);
            RegisterMember<IDataServiceEditorData>(5, nameof(EditorData));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Streams written before slot 3 existed hold the definition only in slot 1, so it is
            // rebuilt from the legacy address alone. A stream with neither slot cannot be loaded.
            if (!message.IsExplicitlySet(3))
            {
                if (!message.IsExplicitlySet(1))
                {
                    throw new InvalidOperationException($"Migration failed. Neither the old [{1}] nor the new [{3}] serialization field is set.");
                }
          
                var definition = LegacyExcelImportDefinition.Create(message.GetMemberValue<LegacyExcelImportDefinition>(1).Address);
                message.OverwriteValue(3, definition);
            }

            // Streams without slot 5 get empty editor data instead of null.
            message.SetMigrationDefaultValue(5, EmbeddedDataServiceEditorData.Empty);
        }
    }

    public static ExcelDataService Create(DataServiceKey key, IExcelImportDefinition definition, CompositeData data)
    {
        return new(key, definition, data, EmbeddedDataServiceEditorData.Empty);
    }

    public ExcelDataService(DataServiceKey key, IExcelImportDefinition definition, CompositeData data, IDataServiceEditorData editorData)
    {
        Key = key;
        Definition = definition;
        Data = data;
        EditorData = editorData;
    }

    public CompositeData Data { get; }

    public IExcelImportDefinition Definition { get; }

    public IDataServiceEditorData EditorData { get; }

    IData IDataService.Data => Data;

    /// <summary>
    /// This is derived from the definition on each access, so it changes only through WithFilePath
    /// or WithDefinition.
    /// </summary>
    public IFilePath FilePath => Definition.Address.Workbook.FilePath;

    public DataServiceKey Key { get; }

    public DataServiceMetaData MetaData => s_metaData;

    IDataService IDataServiceWithEditorData.WithEditorData(IDataServiceEditorData editorData) => WithEditorData(editorData);

    IDataService IDataService.WithKey(DataServiceKey key) => WithKey(key);

    private static readonly DataServiceMetaData s_metaData = new("Excel", AbstractIcons.DataModel);

    /// <summary>
    /// Provides structural equality based on <see cref="Key"/>, <see cref="Definition"/>, <see cref="Data"/> and <see cref="EditorData"/>.<br/>
    /// </summary>
    public bool Equals(ExcelDataService? other) =>
        ReferenceEquals(this, other) ||
        other is not null &&
               other.Key == Key &&
               other.Definition.IsDataEqual(Definition) &&
               other.Data.IsDataEqual(Data) &&
               other.EditorData.Equals(EditorData);

    /// <inheritdoc/>
    public override bool Equals(object? obj) => obj is ExcelDataService other && Equals(other);

    public ExternalData GetExternalData() => Data.GetExternalData();

    /// <inheritdoc/>
    public override int GetHashCode() => HashCode.Combine(Key, Definition);

    /// <inheritdoc/>
    public bool IsDataEqual(IDataService other) => other is ExcelDataService service && Equals(service);

    /// <summary>
    /// Only the import definition is compared, so services with different keys, data or editor data
    /// can still share a source.
    /// </summary>
    public bool IsSourceDefinitionEqual(IConnectedDataService other) =>
        ReferenceEquals(this, other) ||
        other is ExcelDataService service && Definition.IsDataEqual(service.Definition);

    /// <summary>
    /// The same reference returns this, so no copy is made when nothing changes.
    /// </summary>
    public ExcelDataService WithData(CompositeData data) => ReferenceEquals(Data, data) ? this : new(Key, Definition, data, EditorData);

    /// <summary>
    /// Indicates that this instance offers no verification of <paramref name="definition"/>.
    /// </summary>
    /// <returns>
    /// If a new instance is made, it will be populated with the data specified by <paramref name="definition"/>,
    /// but no verification is made that <paramref name="definition"/> and <see cref="Data"/> are consistent.</returns>
    /// <param name="definition">The new definition to be used.</param>
    public ExcelDataService WithDefinition(IExcelImportDefinition definition) => ReferenceEquals(Definition, definition) ? this : new(Key, definition, Data, EditorData);

    /// <summary>
    /// Unlike the other With methods, this always allocates, even when given the same editor data.
    /// </summary>
    public ExcelDataService WithEditorData(IDataServiceEditorData editorData) => new(Key, Definition, Data, editorData);

    public IConnectedDataService WithExternalData(ExternalData externalData)
    {
        CompositeData adapted = Data.WithExternalData(externalData);
        return WithData(adapted);
    }

    /// <summary>
    /// Workbook, address and definition are rebuilt in turn, and only the workbook path changes.
    /// Data is kept as is and is not reloaded from the new file.
    /// </summary>
    public ExcelDataService WithFilePath(IFilePath filePath)
    {
        Workbook workbook = Definition.Address.Workbook;
        workbook = workbook.WithFilePath(filePath);
        IExcelAddress address = Definition.Address.WithWorkbook(workbook);
        IExcelImportDefinition imported = Definition.WithAddress(address);
        return WithDefinition(imported);
    }

    /// <summary>
    /// Key equality, not reference identity, decides whether a copy is needed.
    /// </summary>
    public ExcelDataService WithKey(DataServiceKey key) => Key == key ? this : new(key, Definition, Data, EditorData);
}
