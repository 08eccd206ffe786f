/*
 * SetCell and ClearCell return an IWritableData, so callers keep the returned instance.
 */
namespace Dratanor.Data.Infrastructure;

public interface IWritableData : IData, IDataEquatable<IData> {
  IWritableData ClearCell(CellDataKey key);
  IWritableData SetCell(CellDataKey key, ContentCell cell);
}
