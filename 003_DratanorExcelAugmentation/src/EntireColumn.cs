/*
 * Exposes a whole-column range as IEntireColumn; Hidden and OutlineLevel read and write straight
 * through to the wrapped range, so a set takes effect on that range at once.
 */
using Dratanor.Excel;

namespace Dratanor.Excel.Augmentation
{
    internal sealed class EntireColumn : IEntireColumn
    {
        private readonly IRangeInternal _range;

        public EntireColumn(IRangeInternal range)
        {
            _range = range;
        }

        #region Implementation of IEntireColumn

        public IRange Range
        {
            get { return _range; }
        }

        public bool Hidden
        {
            get { return _range.Hidden; }
            set { _range.Hidden = value; }
        }

        public int OutlineLevel
        {
            get { return _range.OutlineLevel; }
            set { _range.OutlineLevel = value; }
        }

        #endregion
    }
}
