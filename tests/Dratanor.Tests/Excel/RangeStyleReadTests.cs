/*
 * Reads text and interior styles from a fake host range, reached through a defined name of a
 * wrapped workbook, and turns them into TextStyle and interior style values. Only the properties
 * whose read flags are set are read. A value given by a parent style takes precedence over the one
 * on the range.
 */
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Reading.Excel;
using Dratanor.Excel.Augmentation;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Tests.PowerPoint;
using Xunit;
using XL = Microsoft.Office.Interop.Excel;

namespace Dratanor.Tests.Excel;

public class RangeStyleReadTests
{
    [Fact]
    public void FontFillAndAlignmentAreReadFromTheRangeAndAParentStyleWins()
    {
        // Italic is DBNull.Value, the host's mixed value, and is expected to read as null; Name is
        // set but stays unread because the font family flag is not passed.
        var font = FakeHost.Create<XL.Font>(("Bold", true), ("Italic", DBNull.Value), ("Name", "Arial"),
            ("Size", 11.0), ("Color", 0x0000FF), ("Underline", -4142));
        var hostRange = FakeHost.Create<XL.Range>(("Font", font), ("HorizontalAlignment", -4152),
            ("Interior", FakeHost.Create<XL.Interior>(("Color", 0x00FFFF), ("ColorIndex", 6))));
        var book = FakeHost.Create<XL.Workbook>();
        FakeHost.Of(book).Members["Names"] = FakeHost.Create<XL.Names>(("Count", 1), ("Item",
            new List<XL.Name> { FakeHost.Create<XL.Name>(("Name", "Sales"), ("Parent", book), ("RefersToRange", hostRange)) }));
        var host = FakeHost.Create<XL.Application>(
            ("Workbooks", FakeHost.Create<XL.Workbooks>(("Count", 1), ("Item", new List<XL.Workbook> { book }))));
        var services = new TestServices();
        // The range is reached the way program code reaches it, through the wrapped application,
        // workbook and name.
        IRange range = new ApplicationFactory(services, services).Create(host).Workbooks.Single().Names.Single().RefersToRange;
        var reader = new ExcelRangeStyleReader();

        var text = reader.ReadTextStyle(range, TextStyleReadFlag.Bold | TextStyleReadFlag.Italic |
            TextStyleReadFlag.Underline | TextStyleReadFlag.FontSize | TextStyleReadFlag.HorizontalAlignment);
        var parent = new TextStyle.Builder { IsBold = false }.ToImmutable();
        // The parent's IsBold false is kept even though the range reports bold.
        var child = reader.ReadTextStyle(range, TextStyleReadFlag.Bold, parent);
        var interior = reader.ReadInteriorStyle(range, InteriorStyleReadFlag.Background);

        Assert.True(text.IsBold);
        Assert.Null(text.IsItalic);
        Assert.False(text.IsUnderline);
        Assert.Equal(11.0, text.FontSize);
        // Null because FontFamily was not among the flags read.
        Assert.Null(text.FontFamily);
        Assert.Equal(TextAlignment.Right, text.HorizontalAlignment);
        Assert.False(child.IsBold);
        Assert.Equal((255, 255, 0), (interior.Background.Value.R, interior.Background.Value.G, interior.Background.Value.B));
    }
}
