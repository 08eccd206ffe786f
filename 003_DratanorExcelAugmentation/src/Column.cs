/*
 * Presents one column of a range as an IColumn whose Range is the wrapped internal range itself.
 */
using Dratanor.Excel;

namespace Dratanor.Excel.Augmentation
{
    internal sealed class Column : IColumn
    {
        private readonly IRangeInternal _rangeInternal;

        public Column(IRangeInternal rangeInternal)
        {
            _rangeInternal = rangeInternal;
        }

        public IRange Range
        {
            get { return _rangeInternal; }
        }
    }
}
