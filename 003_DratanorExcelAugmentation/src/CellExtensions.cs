/*
 * A cell is empty under the same rules as CellValueCollection.IsNullOrEmpty.
 */
using Dratanor.Excel;

namespace Dratanor.Excel.Augmentation
{
    public static class CellExtensions
    {
        public static bool IsEmpty(this ICell self)
        {
            return CellValueCollection.IsNullOrEmpty(self.Value);
        }

    }
}
