/*
 * Returns the currently open workbooks as an immutable array.
 */
using Dratanor.Data.Primitives;
using System.Collections.Immutable;

namespace Dratanor.Data.Readers.Excel
{
    public interface IOpenWorkbookResolver
    {
        ImmutableArray<Workbook> GetOpenWorkbooks();
    }
}
