using Dratanor.Data.Primitives.Excel;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Reads what the clipboard holds: Excel data or the program's own resource data.
/// </summary>
public interface IClipboardService : IDisposable
{
    /// <summary>
    /// Emits the content type at once and after every clipboard change.
    /// </summary>
    IObservable<ClipboardContent> ClipboardChanged { get; }

    IClipboardConfiguration Configuration { get; }

    /// <summary>
    /// The content type last read, at once and after each clipboard change.
    /// </summary>
    ClipboardContent Content { get; }

    /// <summary>
    /// The resource data on the clipboard, read now; the commands and evaluators that decide at
    /// once read the clipboard through these.
    /// </summary>
    Maybe<IResourceData> GetResourceData();

    Maybe<T> GetResourceData<T>() where T : class, IResourceData;

    bool HasExcelData();

    /// <summary>
    /// The workbook and range of the Excel cells on the clipboard, read now; false when the
    /// clipboard holds none or they come from a workbook not saved yet.
    /// </summary>
    bool TryGetExcelAddress(out ExcelAddress excelAddress);

    bool HasGruntData();

    Task<T?> GetResourceDataAsync<T>() where T : class, IResourceData;

    Task<bool> HasGruntDataAsync();
}
