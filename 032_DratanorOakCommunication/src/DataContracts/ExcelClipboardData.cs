/*
 * Clipboard data copied from a spreadsheet, giving the file path, the sheet name and the spanned
 * columns and rows alongside the base hash.
 */
using Dratanor.Data.Primitives;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Communication.DataContracts
{
    public sealed class ExcelClipboardData : ClipboardData
    {
        public IColumnDimensionSpan Columns { get; set; }
        public string Path { get; set; }
        public IRowDimensionSpan Rows { get; set; }
        public string SheetName { get; set; }


        public sealed class Serializer : CompositeSerializer<ExcelClipboardData>
        {
            protected override void Configure()
            {
                SkipConstructor = true;


                // Keys start at 1 because the base serializer already uses 0 for HashCode.
                RegisterMember<string>(1, nameof(Path));
                RegisterMember<string>(2, nameof(SheetName));

                RegisterMember<IColumnDimensionSpan>(3, nameof(Columns));
                RegisterMember<IRowDimensionSpan>(4, nameof(Rows));
            }
        }
    }
}
