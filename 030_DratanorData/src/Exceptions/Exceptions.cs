/*
 * Exception types for the data layer. Those that wrap an inner exception with a message cover
 * Excel being busy, unreachable, failing to start or suspended, and a workbook already open. The
 * rest cover a missing data source, named range, worksheet or an unopened workbook.
 */
namespace Dratanor.Data.Exceptions;
using Dratanor.Library.Exceptions;

    public sealed class ExcelBusyException(string message, Exception innerException)
    : Exception(message, innerException);

    public sealed class ExcelConnectionFailedException(string message, Exception innerException)
    : Exception(message, innerException);

    public sealed class ExcelStartupException(string message, Exception innerException)
    : Exception(message, innerException);

    public sealed class ExcelSuspendedException(string message, Exception innerException)
    : Exception(message, innerException);

/// <summary>
/// Unsealed, with a fixed message. The inner exception may be null.
/// </summary>
public class MissingDataSourceException(Exception? innerException)
    : Exception("Could not find the data source.", innerException);

/// <summary>
/// The missing name is kept in Name, not in the message, which stays the base default.
/// </summary>
public sealed class NamedRangeMissingException(string name) : Exception
{
    public string Name { get; } = name;
}

    public sealed class WorkbookAlreadyOpenException(string message, Exception innerException)
    : Exception(message, innerException);

    public sealed class WorkbookNotOpenException() : Exception();

/// <summary>
/// As with named ranges, the missing sheet name is exposed through Name.
/// </summary>
public sealed class WorksheetMissingException(string name) : Exception
{
    public string Name { get; } = name;
}
