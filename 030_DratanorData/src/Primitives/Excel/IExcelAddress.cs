/*
 * A workbook plus a range within it that can be compared, ordered and checked for data equality;
 * WithRange and WithWorkbook return a changed address.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Readers.Excel;

namespace Dratanor.Data.Primitives.Excel;

public interface IExcelAddress : IEquatable<IExcelAddress>, IDataEquatable<IExcelAddress>, IComparable<IExcelAddress> {
  IExcelRange Range { get; }
  Workbook Workbook { get; }
  IExcelAddress WithRange(IExcelRange range);
  IExcelAddress WithWorkbook(Workbook workbook);
}
