/*
 * Declares how definitions for columns and rows are made from only a count of each; DataConverter
 * calls both after it has filled the cells.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data.Api;

public interface IDataKeyMappingStrategy {
  ImmutableArray<DataDimensionDefinition> CreateColumnDefinitions(int count);
  ImmutableArray<DataDimensionDefinition> CreateRowDefinitions(int count);
}
