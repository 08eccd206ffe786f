/*
 * Data stamped with a DateTime, compared by data equality.
 */
using System;

namespace Dratanor.Data.Infrastructure;

public interface ITimestampData : IData, IDataEquatable<IData> {
  DateTime Timestamp { get; }
}
