/*
 * Holds a workbook together with an Excel session, so that disposing this object disposes that
 * session; both must be non-null when it is built.
 */
using System;

using Dratanor.Excel.Augmentation;

namespace Dratanor.Data.Excel.Sessions
{
  public sealed class WorkbookSession : IWorkbookSession, IDisposable
  {
    private readonly IExcelSession _excelSession;
    private readonly IWorkbook _workbook;

    public WorkbookSession(IExcelSession excelSession, IWorkbook workbook)
    {
      _excelSession = excelSession ?? throw new ArgumentNullException(nameof(excelSession));
      _workbook = workbook ?? throw new ArgumentNullException(nameof(workbook));
    }

    public IWorkbook Workbook => _workbook;

    /// <summary>
    /// Only the Excel session is disposed; the workbook is not released here.
    /// </summary>
    public void Dispose() => _excelSession.Dispose();
  }
}
