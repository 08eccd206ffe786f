namespace Dratanor.Data.Readers.Excel
{
    /// <summary>
    /// A workbook obtained from Rent goes back through Return. The implementations here check its
    /// type to decide how to release it, and may forward it to a fallback.
    /// </summary>
    public abstract class WorkbookResolver
    {
        /// <summary>
        /// Resolves the given <paramref name="path"/> (workbook path) into something which we can read from
        /// </summary>
        /// <param name="interaction">Flags indicating things such as "Don't edit the file; I only need to read"</param>
        public abstract IRentedWorkbook Rent(
            WorkbookPath path,
            WorkbookInteraction interaction);

        /// <summary>
        /// Returns the given <paramref name="workbook"/>.
        /// Not all implementations require this, but some do.
        /// </summary>
        public abstract void Return(IRentedWorkbook workbook);
    }
}
