using System;

using Dratanor.Excel.Augmentation;

namespace Dratanor.Data.Excel.Sessions
{
  /// <summary>
  /// A workbook held open for as long as the session lives.
  /// </summary>
  public interface IWorkbookSession : IDisposable
  {
    IWorkbook Workbook { get; }
  }
}
