namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// Extensions over CellValueCollection.
    /// </summary>
    public static class CellValueCollectionExtensions
    {
        /// <summary>
        /// Returns true as soon as any single cell is null or empty, not only when all of them are;
        /// a grid with no cells returns false.
        /// </summary>
        public static bool IsEmpty(this CellValueCollection self)
        {
            for (int c = 0; c < self.ColumnCount; c++)
            {
                for (int r = 0; r < self.RowCount; r++)
                {
                    if (CellValueCollection.IsNullOrEmpty(self.GetValue(c, r)))
                        return true;
                }
            }
            return false;
        }
    }
}
