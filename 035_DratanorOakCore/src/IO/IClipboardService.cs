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

    Task<ClipboardContent> GetContentTypeAsync();

    Task<IResourceData?> GetResourceDataAsync();

    Task<T?> GetResourceDataAsync<T>() where T : class, IResourceData;

    Task<bool> HasExcelDataAsync();

    Task<bool> HasGruntDataAsync();
}
