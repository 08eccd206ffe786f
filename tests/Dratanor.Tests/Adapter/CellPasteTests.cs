/*
 * Builds a CanPasteCellDataEvaluator over the add-in's real clipboard services, backed by an
 * in-memory HostClipboard, a hook whose Changed subject announces clipboard changes, and a handler
 * that records exceptions. Copy replaces every format and then fires the hook, and that signal is
 * what makes the evaluator read the clipboard again. Scheduler.Immediate is passed, so work
 * scheduled on it runs synchronously and CanExecute can be asserted right after a Copy. The cases
 * are Excel XML cells, plain tab-separated text, the add-in's own GruntObject format, and a
 * clipboard that another program holds.
 */
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using System.Text;
using Dratanor.Data.IO.Clipboard.Excel;
using Dratanor.Data.IO.Clipboard.PowerPoint;
using Dratanor.Data.Readers.Clipboard;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Composition;
using Dratanor.Library.Clipboard;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.IO;
using Dratanor.Serialization;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// Whether cells on the clipboard may be pasted into a table, as the paste cell data command's
/// evaluator decides over the add-in's clipboard services and a clipboard that stands in for
/// Windows'.
/// </summary>
public sealed class CellPasteTests
{
    /// <summary>The formats on the clipboard by name; a held clipboard refuses every read.</summary>
    private sealed class HostClipboard : IClipboard
    {
        /// <summary>
        /// Keyed by format name; Copy clears it first, so each copy replaces the whole previous
        /// content.
        /// </summary>
        public readonly Dictionary<string, object> Formats = new();
        /// <summary>
        /// While this is set, every read throws ClipboardCantOpenException and leaves Formats
        /// unread.
        /// </summary>
        public bool HeldByAnotherProgram;

        private T Read<T>(Func<T> read) =>
            HeldByAnotherProgram ? throw new ClipboardCantOpenException("The clipboard is open in another program.") : read();

        public Task<bool> ContainsDataAsync(string data) => Task.FromResult(Read(() => Formats.ContainsKey(data)));

        public Task<object?> GetDataAsync(string format) => Task.FromResult(Read(() => Formats.GetValueOrDefault(format)));

        public Task<string?> GetTextAsync() => Task.FromResult(Read(() => Formats.GetValueOrDefault(WindowsClipboardDataFormats.UnicodeText) as string));

        /// <summary>
        /// Writes and whole data-object reads throw NotSupportedException; these tests expect the
        /// evaluator only to check for and read single formats.
        /// </summary>
        public void Flush() => throw new NotSupportedException();
        public Task<IClipboardDataObject?> GetDataObjectAsync() => throw new NotSupportedException();
        public Task SetDataObjectAsync(IClipboardDataObject data) => throw new NotSupportedException();
        public Task SetDataObjectAsync(IClipboardDataObject data, bool copy) => throw new NotSupportedException();
        public Task SetTextAsync(string text) => throw new NotSupportedException();
    }

    private sealed class Hook : IClipboardHook
    {
        public readonly Subject<Unit> Changed = new();
        public IObservable<Unit> ClipboardChanged => Changed;
    }

    private sealed class Provider(TypeModel model) : ITypeModelProvider
    {
        public TypeModel Model { get; } = model;
    }

    private sealed class Handler : ITopLevelExceptionHandler
    {
        public readonly List<Exception> Handled = new();
        public void HandleException(Exception exception) => Handled.Add(exception);
    }

    /// <summary>
    /// One worksheet row with two cells, the string Q1 and the number 12; Copy places it as UTF-8
    /// bytes under the XML Spreadsheet format.
    /// </summary>
    private const string ExcelCells =
        "<?xml version=\"1.0\"?><Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" " +
        "xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"><Worksheet ss:Name=\"Sheet1\"><Table>" +
        "<Row><Cell><Data ss:Type=\"String\">Q1</Data></Cell><Cell><Data ss:Type=\"Number\">12</Data></Cell></Row>" +
        "</Table></Worksheet></Workbook>";

    private readonly HostClipboard _clipboard = new();
    private readonly Hook _hook = new();
    private readonly Handler _handler = new();

    private ICommandEvaluator CellPasteEvaluator()
    {
        var excelParser = new ExcelXmlSpreadsheetClipboardDataParser();
        // The file service and file type validator are read only for a link to a saved workbook,
        // which these clipboards never hold.
        var excelReader = new ExcelClipboardReader(_clipboard, excelParser, null!, null!);
        var clipboardService = new ClipboardService(_clipboard, excelReader, _hook, new BinarySerializationIOFactory(),
            new ApplicationLogger(), Scheduler.Immediate, new ClipboardConfiguration(true),
            new SerializationService(new Provider(new TypeModel())));
        var clipboardDataService = new ClipboardDataService(_clipboard, excelParser, new PpTableClipboardDataParser());
        return new CanPasteCellDataEvaluator(clipboardService, clipboardDataService, _handler);
    }

    private void Copy(params (string Format, object Data)[] formats)
    {
        _clipboard.Formats.Clear();
        foreach (var (format, data) in formats)
            _clipboard.Formats[format] = data;
        _hook.Changed.OnNext(Unit.Default);
    }

    [Fact]
    public void Cells_copied_in_Excel_can_be_pasted_and_the_add_ins_own_objects_are_left_to_its_own_paste()
    {
        var evaluator = CellPasteEvaluator();
        var changes = 0;
        // Counts CanExecuteChanged raises; each Copy fires the hook once, so three copies should
        // give exactly three raises.
        evaluator.CanExecuteChanged.Add((_, _) => changes++, false);

        Copy(("XML Spreadsheet", Encoding.UTF8.GetBytes(ExcelCells)), (WindowsClipboardDataFormats.UnicodeText, "Q1\t12"));
        Assert.True(evaluator.CanExecute());

        // The GruntObject format holds the add-in's own content, so cell paste is refused even
        // though text is on the clipboard too.
        Copy(("GruntObject", new byte[] { 1 }), (WindowsClipboardDataFormats.UnicodeText, "Chart"));
        Assert.False(evaluator.CanExecute());

        // Plain tab-separated text with two rows of two cells is enough on its own, with no Excel
        // format.
        Copy((WindowsClipboardDataFormats.UnicodeText, "Q1\t12\r\nQ2\t15"));
        Assert.True(evaluator.CanExecute());
        Assert.Equal(3, changes);
    }

    [Fact]
    public void A_clipboard_held_by_another_program_disables_cell_paste_without_an_error()
    {
        var evaluator = CellPasteEvaluator();
        Copy((WindowsClipboardDataFormats.UnicodeText, "Q1\t12"));
        Assert.True(evaluator.CanExecute());

        _clipboard.HeldByAnotherProgram = true;
        // Fires the hook without changing any format, so the evaluator reads again and meets the
        // held clipboard.
        _hook.Changed.OnNext(Unit.Default);

        Assert.False(evaluator.CanExecute());
        // The failed read is absorbed: nothing reaches the top-level exception handler.
        Assert.Empty(_handler.Handled);
    }
}
