namespace Dratanor.Data.Readers.Excel.Exceptions
{
    using System;

    /// <summary>
    /// This exception (may) be thrown when the worksheet-segment of a <see cref="IDataKey"/> is used in reading from
    /// an Spreadsheet, and the worksheet-name does not exist.
    /// </summary>
    public class WorksheetNotFoundException : Exception
    {
        /// <summary>
        /// A null name is kept as null and concatenates as nothing between the quotes of the
        /// message.
        /// </summary>
        public WorksheetNotFoundException(string worksheetName) : base("Could not find the worksheet '" + worksheetName + "'")
        {
            this.WorksheetName = worksheetName;
        }

        public string WorksheetName { get; }
    }
}
