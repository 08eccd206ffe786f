/*
 * Turns the table inside a DrawingML graphic into a builder of content cells sized from the grid
 * columns and the rows. Each cell's paragraphs and runs become text, and runs that parse as
 * numbers are stored as number runs. Cells are walked row by row, left to right, and a cell with a
 * grid span or row span has its text copied into every slot it covers by the Write helpers, which
 * all change the same builder. A final pass fills any slot still unset with empty text.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.DrawingML.Primitives;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using Paragraph = Dratanor.Data.Infrastructure.Paragraph;
using Text = Dratanor.Data.Infrastructure.Text;

namespace Dratanor.Data.Readers.SpreadsheetML;

/// <inheritdoc cref="IDrawingMLTableReader" />
public sealed class DrawingMLTableReader : IDrawingMLTableReader
{

    private IInline ParseRun(Run run)
    {
        string text = run.Text.Value;
        // Float with AllowThousands under the invariant culture accepts signs, exponents and
        // commas as group separators, so "1,234.5" gives 1234.5 and "1e3" gives 1000.
        if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double d)) // Number.
        {
            return new NumberRun(new Number(d, Data.NumberFormatting.CompositeNumberFormat.Default),
                TextStyle.Empty);
        }
        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) // Integer.
        {
            return new NumberRun(new Number(i, Data.NumberFormatting.CompositeNumberFormat.Default),
                TextStyle.Empty);
        }
        // Parsing uses the invariant culture, so whether a string such as "1,5" becomes a number
        // does not depend on the machine's culture settings.
        return new TextRun(text, TextStyle.Empty); // Else text.
    }
    private Text ReadCell(TextBody textBody)
    {
        // Each paragraph becomes one block and each of its runs one inline, in their original
        // order.
        return Text.FromBlocks(textBody.Paragraphs
            .Select(p => Paragraph.FromInlines(p.Runs.Select(ParseRun).ToImmutableArray()))
            .ToImmutableArray<IBlock>());
    }

    private void WriteAcross(RawData<ContentCell>.Builder builder, Text content, int ci, int ri, int mergeAcross)
    {
        // Covers mergeAcross columns starting at ci, so ci 1 with a span of 3 writes columns 1, 2
        // and 3, and a span of 0 or less writes nothing.
        for (int i = ci; i < ci + mergeAcross; i++)
        {
            builder[i, ri] = new ContentCell(content, InteriorStyle.Empty, null);
        }
    }

    private void WriteDown(RawData<ContentCell>.Builder builder, Text content, int ci, int ri, int mergeDown)
    {
        for (int i = ri; i < ri + mergeDown; i++)
        {
            builder[ci, i] = new ContentCell(content, InteriorStyle.Empty, null);
        }
    }

    private void WriteToSquare(RawData<ContentCell>.Builder builder, Text content, int ci, int ri, int mergeAcross, int mergeDown)
    {
        for (int i = ci; i < ci + mergeAcross; i++)
        {
            for (int j = ri; j < ri + mergeDown; j++)
            {
                builder[i, j] = new ContentCell(content, InteriorStyle.Empty, null);
            }
        }
    }

    /// <inheritdoc cref="IDrawingMLTableReader.Read(Graphic)" />
    public RawData<ContentCell>.Builder Read(Graphic graphic)
    {
        Table table = graphic.GraphicData.Table;
        int columnCount = table.TableGrid.GridColumns.Length;
        int rowCount = table.Rows.Length;
        RawData<ContentCell>.Builder data = new(columnCount, rowCount);
        for (int ri = 0; ri < rowCount; ri++)
        {
            // ci advances by one per cell element, not by the cell's span, so a cell's grid column
            // is its position among the row's elements.
            int ci = 0;
            foreach (Column cell in table.Rows[ri].Columns)
            {
                Text content = ReadCell(cell.TextBody);
                // An empty cell writes nothing, so copies already placed in this slot by a span,
                // including one from a row above, are kept.
                if (content.IsEmpty)
                {
                    ci++;
                    continue;
                }
                // A cell with only HMerge or VMerge set matches none of the branches, so its text
                // is not written and the slot keeps a span copy or gets padding.
                if (!cell.GridSpan.HasValue && !cell.HMerge.HasValue && !cell.RowSpan.HasValue && !cell.VMerge.HasValue)
                {
                    data[ci, ri] = new ContentCell(content, InteriorStyle.Empty, null);
                }
                else if (cell.GridSpan.HasValue && !cell.RowSpan.HasValue)
                {
                    WriteAcross(data, content, ci, ri, cell.GridSpan.Value);
                }
                else if (!cell.GridSpan.HasValue && cell.RowSpan.HasValue)
                {
                    WriteDown(data, content, ci, ri, cell.RowSpan.Value);
                }
                else if (cell.GridSpan.HasValue && cell.RowSpan.HasValue)
                {
                    WriteToSquare(data, content, ci, ri, cell.GridSpan.Value, cell.RowSpan.Value);
                }
                ci++;
            }
        }

        // Don't leave holes in the data.
        for (int ci = 0; ci < columnCount; ci++)
        {
            for (int ri = 0; ri < rowCount; ri++)
            {
                // Padding makes every slot non-null, which DrawingMLReader relies on when it reads
                // each cell's data.
                if (data[ci, ri] is null)
                {
                    data[ci, ri] = new ContentCell(Text.Empty, InteriorStyle.Empty, null);
                }
            }
        }

        return data;
    }
}
