namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Creates a chart from the Excel data on the clipboard; the window's command container enables it.
/// </summary>
public sealed record CreateChartFromExcelClipboardDataCommand;
