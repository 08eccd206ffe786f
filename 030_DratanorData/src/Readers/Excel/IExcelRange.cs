namespace Dratanor.Data.Readers.Excel;

/// <summary>
/// Where in a workbook data is read from: a range of a worksheet (<see cref="SpecificExcelRange"/>)
/// or a name (<see cref="NamedRange"/>).
/// </summary>
public interface IExcelRange
{
}
