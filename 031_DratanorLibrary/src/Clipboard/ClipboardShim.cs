/*
 * Runs each clipboard operation synchronously through Call, which wraps the result in an already
 * completed task. Call also turns COM clipboard errors and OutOfMemoryException into this
 * namespace's clipboard exceptions. Data objects read back are wrapped in DataObjectShim, whose
 * reads pass through the same mapping. Writing a data object first copies every format of the
 * given object into a new WPF DataObject, then places that object on the clipboard in a single
 * call.
 */
#nullable enable
using System;
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

namespace Dratanor.Library.Clipboard;

/// <summary>
/// The system clipboard, through WPF's <see cref="System.Windows.Clipboard"/>, called on the thread
/// that calls it (an STA thread). The failures the clipboard reports come out as the clipboard
/// exceptions of this namespace.
/// </summary>
public sealed class ClipboardShim : IClipboard
{
    /// <summary>
    /// HRESULTs matched against COMException.ErrorCode; the casts are unchecked because the hex
    /// values lie above int.MaxValue.
    /// </summary>
    private const int CLIPBRD_E_CANT_OPEN = unchecked((int)0x800401D0);
    private const int CLIPBRD_E_BAD_DATA = unchecked((int)0x800401D3);
    private const int CLIPBRD_E_CANT_CLOSE = unchecked((int)0x800401D4);

    public Task<bool> ContainsDataAsync(string data) => Call(() => System.Windows.Clipboard.ContainsData(data));

    /// <summary>
    /// The task Call returns is dropped, so the only failure signal is the exception Call throws.
    /// </summary>
    public void Flush() => Call(() =>
    {
        System.Windows.Clipboard.Flush();
        // The value means nothing; it only lets a void call go through Call<T>.
        return true;
    });

    public Task<object?> GetDataAsync(string format) => Call(() => System.Windows.Clipboard.GetData(format));

    public Task<IClipboardDataObject?> GetDataObjectAsync() => Call(() =>
    {
        var dataObject = System.Windows.Clipboard.GetDataObject();
        // A null result stays null rather than being wrapped.
        return dataObject == null ? null : (IClipboardDataObject)new DataObjectShim(dataObject);
    });

    public Task<string?> GetTextAsync() => Call(() => (string?)System.Windows.Clipboard.GetText());

    public Task SetDataObjectAsync(IClipboardDataObject data) => SetDataObjectAsync(data, false);

    /// <summary>
    /// All formats and their data are read from the source before the clipboard is touched, so a
    /// failing read leaves the clipboard unchanged.
    /// </summary>
    public async Task SetDataObjectAsync(IClipboardDataObject data, bool copy)
    {
        var dataObject = new DataObject();
        foreach (var format in await data.GetFormats())
            dataObject.SetData(format, await data.GetData(format));

        await Call(() =>
        {
            // With copy true, WPF leaves the data on the clipboard after the application exits.
            System.Windows.Clipboard.SetDataObject(dataObject, copy);
            return true;
        });
    }

    public Task SetTextAsync(string text) => Call(() =>
    {
        System.Windows.Clipboard.SetText(text);
        return true;
    });

    /// <summary>
    /// Not async: call runs at once on the caller's thread, and a mapped exception is thrown from
    /// Call itself rather than stored in a task, so the non-async callers throw directly.
    /// </summary>
    private static Task<T> Call<T>(Func<T> call)
    {
        try
        {
            return Task.FromResult(call());
        }
        catch (COMException e) when (e.ErrorCode == CLIPBRD_E_CANT_OPEN)
        {
            throw new ClipboardCantOpenException("The clipboard could not be opened.", e);
        }
        catch (COMException e) when (e.ErrorCode == CLIPBRD_E_CANT_CLOSE)
        {
            throw new ClipboardCantCloseException("The clipboard could not be closed.", e);
        }
        catch (COMException e) when (e.ErrorCode == CLIPBRD_E_BAD_DATA)
        {
            throw new ClipboardBadDataException("The clipboard holds data that could not be read.", e);
        }
        catch (OutOfMemoryException e)
        {
            throw new ClipboardOutOfMemoryException("The clipboard data did not fit in memory.", e);
        }
    }

    /// <summary>
    /// A data object read from the clipboard.
    /// </summary>
    private sealed class DataObjectShim(IDataObject dataObject) : IClipboardDataObject
    {
        /// <summary>
        /// Reads of a clipboard data object go through Call too, so they fail with the same
        /// clipboard exceptions.
        /// </summary>
        public Task<object?> GetData(string format) => Call(() => (object?)dataObject.GetData(format));

        public Task<bool> HasFormat(string format) => Call(() => dataObject.GetDataPresent(format));

        /// <summary>
        /// The format array is copied into an immutable array.
        /// </summary>
        public Task<ImmutableArray<string>> GetFormats() => Call(() => dataObject.GetFormats().ToImmutableArray());
    }
}
