/*
 * Data equality with no config, distinct from ordinary object equality.
 */
namespace Dratanor.Data.Infrastructure;

public interface IDataEquatable<T> {
  bool IsDataEqual(T other);
}
