/*
 * Declares the managed contract for driving Excel: an application exposes its workbooks, a
 * workbook its worksheets, windows and names, and a worksheet hands out ranges by address, which
 * in turn reach fonts, interiors, characters and names. Application, workbook, worksheet and range
 * are IDisposable. The two internal owner interfaces let a disposed Range or Characters object
 * report itself to the owner that holds it. Excel events surface as IObservable streams rather
 * than delegates, and the three enums carry Excel's own numeric constants.
 */
namespace Dratanor.Excel
{
    using CoreRangeDefinition = Dratanor.Office.RangeDefinition;

    public interface IApplication : System.IDisposable
    {
        string Caption { get; set; }
        bool DisplayAlerts { get; set; }
        bool EnableEvents { get; set; }
        int Hwnd { get; }
        ReferenceStyle ReferenceStyle { get; }
        bool ScreenUpdating { get; set; }
        int SheetsInNewWorkbook { get; set; }
        string Version { get; }
        bool Visible { get; set; }
        /// <summary>
        /// Observers receive BeforeCloseEventArgs, while IWorkbook.BeforeClose publishes the
        /// separate WorkbookBeforeCloseEventArgs type, so code that subscribes at both levels
        /// handles two argument types.
        /// </summary>
        System.IObservable<BeforeCloseEventArgs> WorkbookBeforeClose { get; }
        IWorkbookCollection Workbooks { get; }
        void DisposeApplication();
        void DisposeChildren();
        IRange InputBox(string prompt, string title, string @default);
        void Quit();
    }

    public interface ICharacters
    {
        int Count { get; }
        IFont Font { get; }
    }

    internal interface ICharactersOwner
    {
        /// <summary>
        /// Takes the concrete Characters class rather than ICharacters; because the interface is
        /// internal, only this assembly can implement or call it.
        /// </summary>
        void NotifyDisposed(Characters characters);
    }

    public interface IFont
    {
        /// <summary>
        /// Every member is typed object, mirroring the VARIANT-typed properties of the interop
        /// Font, so check the runtime type before casting a value to bool, double or string.
        /// </summary>
        object Bold { get; }
        object Color { get; }
        object Italic { get; }
        object Name { get; }
        object Size { get; }
        object Subscript { get; }
        object Superscript { get; }
        object Underline { get; }
    }

    public interface IInterior
    {
        object Color { get; }
        object ColorIndex { get; }
    }

    public interface IName
    {
        string NameLocal { get; }
        string Name { get; }
        INameParent Parent { get; }
        IRange RefersToRange { get; }
    }

    public interface INameCollection : System.Collections.Generic.IEnumerable<IName>, System.Collections.IEnumerable
    {
        int Count { get; }
        IName Add(string name, IRange range);
        IName Item(int index);
        IName Item(string name);
    }

    public interface IRange : System.IDisposable
    {
        int Column { get; }
        IRange Columns { get; }
        int Count { get; }
        IRange EntireColumn { get; }
        IRange EntireRow { get; }
        IFont Font { get; }
        object Hidden { get; set; }
        object HorizontalAlignment { get; }
        IInterior Interior { get; }
        IRange MergeArea { get; }
        object MergeCells { get; }
        IName Name { get; }
        object NumberFormat { get; }
        int OutlineLevel { get; set; }
        int Row { get; }
        IRange Rows { get; }
        object Value2 { get; set; }
        IWorksheet Worksheet { get; }
        /// <summary>
        /// The first indexer takes one index and the second a row and column pair; both return
        /// another IRange, which is itself disposable.
        /// </summary>
        IRange this[int index] { get; }
        IRange this[int rowIndex, int columnIndex] { get; }
        void Activate();
        IRange End(Direction direction);
        IRange GetRange(object address);
        void Select();
        ICharacters Characters();
        ICharacters Characters(int start, int length);
    }

    internal interface IRangeOwner
    {
        void NotifyDisposed(Range range);
    }

    public interface IWindow
    {
        int Handle { get; }
        bool Visible { get; }
    }

    public interface IWorkbook : INameParent, System.IDisposable
    {
        IWorksheet ActiveSheet { get; }
        System.IObservable<WorkbookBeforeCloseEventArgs> BeforeClose { get; }
        string FullName { get; }
        INameCollection Names { get; }
        string Path { get; }
        bool Saved { get; set; }
        IWindowCollection Windows { get; }
        IWorksheetCollection Worksheets { get; }
        void Close(bool save);
        void SaveAs(string fileName, FileFormat fileFormat);
        void Save();
    }

    public interface IWorkbookCollection : Dratanor.Office.IOfficeCollection<IWorkbook>, System.Collections.Generic.IEnumerable<IWorkbook>, System.Collections.IEnumerable
    {
        IWorkbook Add();
        IWorkbook Open(string path, bool updateLinks, bool readOnly);
    }

    public interface IWorksheet : INameParent, System.IDisposable
    {
        /// <summary>
        /// Change publishes a Dratanor.Office.RangeDefinition through the CoreRangeDefinition alias
        /// rather than an IRange, so observers of this stream receive no disposable range object.
        /// </summary>
        System.IObservable<CoreRangeDefinition> Change { get; }
        IRange Columns { get; }
        INameCollection Names { get; }
        string Name { get; set; }
        IWorkbook Parent { get; }
        IRange Rows { get; }
        void Activate();
        IRange Range(object address);
    }

    public interface IWorksheetCollection : Dratanor.Office.IOfficeCollection<IWorksheet>, System.Collections.Generic.IEnumerable<IWorksheet>, System.Collections.IEnumerable
    {
        IWorksheet this[string name] { get; }
        IWorksheet Add();
        IWorksheet Add(IWorksheet after, int count, SheetType sheetType);
    }

    /// <summary>
    /// None of the three enums defines zero, so default(ReferenceStyle), default(SheetType) and
    /// default(UnderlineStyle) are 0, an unnamed value; set such fields explicitly. The values are
    /// not contiguous (-4150 and 1 here), so never loop from a minimum to a maximum value.
    /// </summary>
    public enum ReferenceStyle
    {
        xlR1C1 = -4150,
        xlA1 = 1,
    }

    public enum SheetType
    {
        xlWorksheet = -4167,
        xlDialogSheet = -4116,
        xlChart = -4109,
        xlExcel4MacroSheet = 3,
        xlExcel4IntlMacroSheet = 4,
    }

    public enum UnderlineStyle
    {
        xlUnderlineStyleNone = -4142,
        xlUnderlineStyleDouble = -4119,
        xlUnderlineStyleSingle = 2,
        xlUnderlineStyleSingleAccounting = 4,
        xlUnderlineStyleDoubleAccounting = 5,
    }
}
