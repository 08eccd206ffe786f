/*
 * Turns failures into exceptions meant to be shown to the user. Each carries a fixed ErrorId, a
 * display message, a title, and flags for logging, warning style and a default action. The
 * overloaded CreateFromException factories map each known exception type to its own text, and most
 * of them keep the source exception as InnerException. The overload is chosen by the static type
 * of the exception the caller holds, so a value typed only as Exception matches none of them.
 */
using System;
using System.IO;
using Dratanor.Data.Exceptions;
using Dratanor.Data.Readers.Excel.Exceptions;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Library.Storage.Exceptions;
using Dratanor.Oak.Core.Data.Exceptions;
using Dratanor.WebApi.Exceptions;
using DataExceedType = Dratanor.Oak.Core.Data.Exceptions.ExceedType;
using ExcelExceedType = Dratanor.Data.Readers.Excel.Exceptions.ExceedType;
using WorkbookNotOpenException = Dratanor.Excel.WorkbookNotOpenException;

namespace Dratanor.Oak.Core.Exceptions
{
    public class UserViewableException : Exception
    {
        /// <summary>
        /// Short form for the common case: no inner exception, not a warning, and no default action
        /// allowed.
        /// </summary>
        public UserViewableException(Guid errorId, string errorMessage, string title, bool logException)
            : this(errorId, errorMessage, title, logException, null)
        {
        }

        /// <summary>
        /// errorMessage becomes the base Message. title must not be null or ArgumentNullException
        /// is thrown, while errorMessage and innerException may be null.
        /// </summary>
        public UserViewableException(Guid errorId, string errorMessage, string title, bool logException, Exception innerException, bool isWarning = false, bool allowDefaultAction = false)
            : base(errorMessage, innerException)
        {
            ErrorId = errorId;
            Title = title ?? throw new ArgumentNullException(nameof(title));
            LogException = logException;
            IsWarning = isWarning;
            AllowDefaultAction = allowDefaultAction;
        }

        public bool AllowDefaultAction { get; }

        public Guid ErrorId { get; }

        public bool IsWarning { get; }

        public bool LogException { get; }

        public string Title { get; }

        /// <summary>
        /// Returns the static type Exception, as do the next several overloads, so callers that
        /// need Title or ErrorId must cast. The later overloads return UserViewableException
        /// directly.
        /// </summary>
        public static Exception CreateFromException(DataLimitExceededException ex)
        {
            var dimension = string.Empty;

            // Picks the plural noun used in both the text and the title. Any ExceedType outside
            // the three named cases falls back to 'dimensions'.
            switch (ex.ExceedType)
            {
                case DataExceedType.Column:
                    dimension = "columns";
                    break;
                case DataExceedType.Row:
                    dimension = "rows";
                    break;
                case DataExceedType.Cells:
                    dimension = "cells";
                    break;
                default:
                    dimension = "dimensions";
                    break;
            }

            // For example, Row with Max 1000 and Actual 1500 gives 'Sorry, you can't import that
            // many rows. ... should not exceed 1000, but you tried to import a region with 1500
            // rows.' and the title 'Too many rows in import region.'
            var msg = $"Sorry, you can't import that many {dimension}. \n\nThe number of {dimension} should not exceed {ex.Max},\n" +
                $" but you tried to import a region with {ex.Actual} {dimension}. \n\nTry importing a smaller region.";

            // Logged. It shares its ErrorId with the RangeExceedsLegalReadSizeException overload,
            // so both limit failures report the same id.
            return new UserViewableException(Guid.Parse("44223976-D5C1-4D06-A4BF-8FB8EA84920C"),
                                              msg, "Too many " + dimension + " in import region.", true, ex);
        }

        /// <summary>
        /// Not logged; the text asks the user to close Excel's open windows and press Escape.
        /// </summary>
        public static Exception CreateFromException(ExcelSuspendedException ex)
        {
            return new UserViewableException(Guid.Parse("d0389cbb-4fc9-4a6c-8cbf-a43638198166"),
                                              "Excel is in suspended state.\n"
                                            + "This can occur e.g. if a modal window is open inside Excel. "
                                            + "Close any windows inside Excel and select and press the Escape key.",
                                              "Excel is in a suspended state", false, ex);
        }

        /// <summary>
        /// Puts the missing file's FileName on the line after the fixed text; not logged.
        /// </summary>
        public static Exception CreateFromException(FileNotFoundException ex)
        {
            return new UserViewableException(Guid.Parse("7F2B2E6C-633F-45C0-9A38-E8B7624EDFBC"),
                                              "Could not find the file with address: \n" + ex.FileName,
                                              "Could not find file", false, ex);
        }

        /// <summary>
        /// Fixed text only: nothing from the exception is shown, and it is not logged.
        /// </summary>
        public static Exception CreateFromException(InvalidCharactersException ex)
        {
            return new UserViewableException(Guid.Parse("fd9b784d-63c8-43b0-93f3-9dbdadd8307c"),
                                            "The file name or file path contained invalid characters.",
                                            "The path contained invalid characters", false, ex);
        }

        /// <summary>
        /// A data source that could not be read; the reader's own failure is the inner exception.
        /// </summary>
        public static Exception CreateFromException(InvalidDataSourceException ex)
        {
            // If the wrapped exception has no inner exception, the null Message concatenates as
            // empty text, so the message ends with the two line breaks.
            return new UserViewableException(Guid.Parse("b6f0c8e2-5d1a-4c39-9e47-2a8d3f6c1e05"),
                                              "The data source could not be read.\n\n" + ex.InnerException?.Message,
                                              "Invalid data source", false, ex);
        }

        /// <summary>
        /// Names the missing range by putting ex.Name in quotes. It is titled as a paste error and
        /// not logged.
        /// </summary>
        public static Exception CreateFromException(NamedRangeMissingException ex)
        {
            return new UserViewableException(Guid.Parse("19b872c7-93aa-4936-a416-d22ad5e481a9"),
                                              "Could not find the named range with name '" + ex.Name + "'.\n"
                                            + "Please ensure that it exists in your source Excel file.",
                                              "Paste error", false, ex);
        }

        /// <summary>
        /// Not logged; the message explains that a persistent data connection needs the Excel file
        /// saved to disk.
        /// </summary>
        public static Exception CreateFromException(UnsavedFileException ex)
        {
            return new UserViewableException(Guid.Parse("EB54FBAE-38E1-4538-8426-766DE7A8E1EE"),
                                            "Excel file must be saved to disk to create a persistent data connection.\n\n"
                                            + "Please save Excel file and try again.",
                                            "Data connection unsuccessful", false, ex);
        }

        public static UserViewableException CreateFromException(DownloadException ex)
        {
            // Logged. The fixed text points at internet connectivity and includes no detail from
            // the exception.
            return new UserViewableException(Guid.Parse("3408F5D1-3F05-4DD6-9737-44F5C278FA1B"),
                                              "An error occurred while downloading.\n\nPlease ensure you are connected to the Internet before you retry.",
                                              "Download error.", true, ex);
        }

        public static UserViewableException CreateFromException(InvalidPathException ex)
        {
            // Logged. It shows ex.Path followed by a period and asks whether the workbook was
            // saved.
            return new UserViewableException(Guid.Parse("26A01427-542B-4967-A4CF-B855259140BD"),
                                              "Sorry, but we could not find the workbook with path: \n" + ex.Path + ". "
                                            + "\n\nAre you certain the workbook has been saved to disk?",
                                              "Could not find path to file.", true, ex);
        }

        /// <summary>
        /// The title comes from the caller, and ex is not attached as InnerException: only its
        /// Message survives, appended after the fixed line.
        /// </summary>
        public static UserViewableException CreateFromException(PathTooLongException ex, string title)
        {
            return new UserViewableException(Guid.Parse("8e5d2026-e86a-49c1-aa98-3c3a9c2983f1"),
                                              "The file path is too long. \n"
                                            + ex.Message,
                                              title, false);
        }

        /// <summary>
        /// Same mapping as the DataLimitExceededException overload, but over the Excel reader's
        /// ExceedType read from ex.Type. For example, Cells with Max 100 and Actual 250 puts
        /// 'cells' in both the message and the title.
        /// </summary>
        public static UserViewableException CreateFromException(RangeExceedsLegalReadSizeException ex)
        {
            var dimension = string.Empty;
            switch (ex.Type)
            {
                case ExcelExceedType.Column:
                    dimension = "columns";
                    break;
                case ExcelExceedType.Row:
                    dimension = "rows";
                    break;
                case ExcelExceedType.Cells:
                    dimension = "cells";
                    break;
                default:
                    dimension = "dimensions";
                    break;
            }

            var msg = $"Sorry, you can't import that many {dimension}. \n\nThe number of {dimension} should not exceed {ex.Max.ToString()},\n" +
                $" but you tried to importing a region with {ex.Actual.ToString()} {dimension}. \n\nTry importing a smaller region.";

            return new UserViewableException(Guid.Parse("44223976-D5C1-4D06-A4BF-8FB8EA84920C"),
                                              msg, "Too many " + dimension + " in import region.", true, ex);
        }

        /// <summary>
        /// Logged. The fixed text suggests a busy server or a connectivity problem and carries no
        /// detail from ex.
        /// </summary>
        public static UserViewableException CreateFromException(ServerConnectionException ex)
        {
            return new UserViewableException(Guid.Parse("4e4bda1f-d2e2-449b-acc6-62ee983a6f0f"),
                                              "An error occurred while communicating with the server.\n\n"
                                            + "The server may be busy or you may be experiencing internet connectivity problems.",
                                              "Connection error.", true, ex);
        }

        public static UserViewableException CreateFromException(UnhandledRequestException ex)
        {
            // Logged; it asks the user to make sure the requested workbook is open.
            return new UserViewableException(Guid.Parse("295669C3-D920-404C-A5EA-93CC947CED8E"),
                                "Could not retrieve data from the requested workbook. "
                                + "\n\nPlease ensure that the workbook is open.",
                                "Could not fetch the new range.", true, ex);
        }

        public static UserViewableException CreateFromException(UnsupportedFileException e)
        {
            // Logged. It suggests converting to .xlsx or .xlsm and shows nothing from the
            // exception.
            return new UserViewableException(Guid.Parse("ED643D01-2865-4101-AECB-007E84E642AB"),
                                "The file you are attempting to import from\nis an unsupported file type. \n\n" +
                                "Please consider converting to a supported format, like .xlsx or .xlsm.",
                                "Unsupported file type", true, e);
        }

        public static UserViewableException CreateFromException(UnsupportedTextDataFileException e)
        {
            // The only overload here that sets both isWarning and allowDefaultAction to true. It
            // inserts the file's extension from e.Extension into the text.
            return new UserViewableException(Guid.Parse("552CD952-C4F8-4EB8-A792-C22AFEFDD231"),
                                "The file you are attempting to connect to (" + e.Extension + ") is\nnot supported as a Data source in Grunt.\n\nTo establish a connection, please save it as\n a resular Excel file (.xlsx) and try again.",
                                "Unsupported file", true, e, true, true);
        }

        public static UserViewableException CreateFromException(WorkbookNotOpenException e)
        {
            // Not logged; the text asks for the workbook to be open in Excel before the range is
            // changed.
            return new UserViewableException(Guid.Parse("6E2C991D-58B3-4B2E-AFC0-0D8E78AFFE6B"),
                                "Could not find the workbook. \n\nEnsure that the workbook is open in Excel before you try to change the range",
                                "Workbook not open", false, e);
        }
    }
}
