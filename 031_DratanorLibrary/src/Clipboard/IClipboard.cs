/*
 * Declares asynchronous clipboard access: text and data objects keyed by format strings are read
 * and written through tasks, and only Flush runs synchronously.
 */
#nullable enable
using System.Threading.Tasks;

namespace Dratanor.Library.Clipboard;

public interface IClipboard
{
    Task<bool> ContainsDataAsync(string data);

    void Flush();

    Task<object?> GetDataAsync(string format);

    Task<IClipboardDataObject?> GetDataObjectAsync();

    Task<string?> GetTextAsync();

    Task SetDataObjectAsync(IClipboardDataObject data);

    Task SetDataObjectAsync(IClipboardDataObject data, bool copy);

    Task SetTextAsync(string text);
}
