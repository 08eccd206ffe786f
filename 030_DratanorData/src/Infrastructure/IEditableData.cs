/*
 * Data that tracks edits: a count, a check per cell and a check on the whole.
 */
namespace Dratanor.Data.Infrastructure;

public interface IEditableData : IData, IDataEquatable<IData> {
  int EditCount { get; }
  bool IsCellEdited(CellDataKey key);
  bool IsEdited();
}
