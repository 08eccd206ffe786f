/*
 * Base contract for a data service: its data, key and metadata, plus a copy with another key.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data.DataServices;

public interface IDataService : IDataEquatable<IDataService> {
  IData Data { get; }
  DataServiceKey Key { get; }
  DataServiceMetaData MetaData { get; }
  IDataService WithKey(DataServiceKey key);
}
