
namespace Dratanor.Data.Excel;

/// <summary>
/// Contains information about a workbook.
/// </summary>
/// <param name="FullName">Gets the full path of the workbook.</param>
/// <param name="Path">Gets the path of the workbook.</param>
/// <seealso cref="WorkbookInfo(string,string)"/>
public sealed record WorkbookInfo(string FullName, string Path);
