/*
 * Describes one clipboard payload whose format list, format checks and per-format data are all
 * fetched asynchronously.
 */
#nullable enable
using System.Collections.Immutable;
using System.Threading.Tasks;

namespace Dratanor.Library.Clipboard;

public interface IClipboardDataObject
{
    Task<object?> GetData(string format);

    Task<bool> HasFormat(string format);

    Task<ImmutableArray<string>> GetFormats();
}
