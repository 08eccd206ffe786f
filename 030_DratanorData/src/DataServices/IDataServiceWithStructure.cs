/*
 * Pairs a data service with the structure properties that apply to it.
 */
namespace Dratanor.Data.DataServices;

public interface IDataServiceWithStructure {
  IDataService DataService { get; }
  StructureProperties StructureProperties { get; }
}
