namespace Dratanor.Oak.Core.Tables
{
    /// <summary>
    /// Sets whether a sort column is the primary key or only a tie-breaker when sorting a table.
    /// Before puts the column's values ahead of the table's own order, so rows group by column
    /// value first. After keeps the table's own order primary and uses the column only to order
    /// rows that tie.
    /// </summary>
    public enum Ordering
    {
        /// <summary>
        /// Sorting by a <see cref="SortColumn"/> with ordering 'Before' will sort the column BEFORE the tuples of the
        /// target table, introducing more ties.
        /// <para/>
        /// For example, if a column [Country] has items "USA", "USA", "Canada", "Canada", "Canada"; while the target
        /// table contains [Population] "311", "332", "310", "330"; [Rank] "Third", "First", "Fourth", 'Second";
        /// 
        /// The sort would result in the order:
        ///  1) "Canada" (3rd)
        ///  2) "USA" (3rd)
        ///  3) "Canada" (2nd)
        ///  4) "Canada" (1st)
        ///  5) "Canada" (4rd)
        ///  6) "USA" (2nd)
        /// 
        /// Because the column items are sorted as the PRIMARY value.
        /// </summary>
        Before,

        /// <summary>
        /// Sorting by a <see cref="SortColumn"/> with ordering 'After' will sort the column AFTER the tuples of the
        /// target table, secondarily ordering sorted ties according to this column.
        /// <para/>
        /// For example, if a column [Country] has items "USA", "USA", "Canada", "Canada", "Canada"; while the target
        /// table contains [Population] "311", "332", "310", "330"; [Rank] "Third", "First", "Fourth", 'Second";
        /// 
        /// The sort would result in the order:
        ///  1) "USA" (332)
        ///  2) "USA" (311)
        ///  3) "Canada" (330)
        ///  4) "Canada" (310)
        ///  5) "Canada" (209)
        ///  
        /// Because the table itself is sorted as the PRIMARY value.
        /// </summary>
        After
    }
}
