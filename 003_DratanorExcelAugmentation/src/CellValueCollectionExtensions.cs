namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// Extensions over CellValueCollection.
    /// </summary>
    public static class CellValueCollectionExtensions
    {
        /// <summary>
        /// Returns true only when every cell is null or empty; a grid with no cells returns true.
        /// </summary>
        public static bool IsEmpty(this CellValueCollection self)
        {
            for (int c = 0; c < self.ColumnCount; c++)
            {
                for (int r = 0; r < self.RowCount; r++)
                {
                    if (!CellValueCollection.IsNullOrEmpty(self.GetValue(c, r)))
                        return false;
                }
            }
            return true;
        }
    }
}
