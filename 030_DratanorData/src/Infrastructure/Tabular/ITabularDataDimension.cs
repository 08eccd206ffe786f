/*
 * A tabular dimension identified by its key, with a visibility flag.
 */
namespace Dratanor.Data.Infrastructure.Tabular;

public interface ITabularDataDimension : IDataEquatable<ITabularDataDimension> {
  DataDimensionKey TabularKey { get; }
  bool IsVisible { get; }
}
