/*
 * Resolver that never yields a workbook: each Rent throws a new T built with its parameterless
 * constructor, and Return always throws InvalidOperationException, since nothing can have been
 * rented.
 */
namespace Dratanor.Data.Readers.Excel
{
    using System;

    public class FailWorkbookResolver<T> : WorkbookResolver where T : Exception, new()
    {
        /// <inheritdoc/>
        public override IRentedWorkbook Rent(
            WorkbookPath path,
            WorkbookInteraction interaction)
        {
            throw new T();
        }

        /// <inheritdoc/>
        public override void Return(IRentedWorkbook workbook)
        {
            throw new InvalidOperationException("Cannot return unresolved workbook");
        }
    }
}
