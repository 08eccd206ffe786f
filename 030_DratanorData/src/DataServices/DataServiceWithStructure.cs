namespace Dratanor.Data.DataServices;

/// <summary>
/// Contains data structure.
/// </summary>
/// <param name="DataService">Gets the implementation that represents data.</param>
/// <param name="StructureProperties">Gets the properties that distinguish the data.</param>
/// <seealso cref="DataServiceWithStructure(IDataService,StructureProperties)"/>
public record DataServiceWithStructure(IDataService DataService, StructureProperties StructureProperties) : IDataServiceWithStructure;
