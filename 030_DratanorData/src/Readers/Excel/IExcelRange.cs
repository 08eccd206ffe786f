using Dratanor.Data.Infrastructure;

namespace Dratanor.Data.Readers.Excel;

/// <summary>
/// Where in a workbook data is read from: a range of a worksheet (<see cref="SpecificExcelRange"/>)
/// or a name (<see cref="NamedRange"/>).
/// Ranges order named ones first, by name, then worksheet ranges by worksheet and position.
/// </summary>
public interface IExcelRange : IDataEquatable<IExcelRange>, IComparable<IExcelRange>
{
}
