/*
 * Data equality under a config enum, such as ContentConfig, that chooses what is compared.
 */
using System;

namespace Dratanor.Data.Infrastructure;

public interface IDataEquatable<T, TConfig> where TConfig : struct, Enum {
  bool IsDataEqual(T other, TConfig config);
}
