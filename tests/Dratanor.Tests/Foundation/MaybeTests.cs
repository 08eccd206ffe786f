/*
 * Checks Maybe, the optional-value type. A SpreadsheetML Column read with and without a StyleID
 * yields a filled or an empty StyleId. An empty Maybe throws on Value and enumerates as nothing.
 * The piping methods run their function only when a value is present, As gives an empty Maybe for
 * a value of another type, and the constructor refuses null.
 */
using System.Xml.Linq;
using Dratanor.Foundation;
using Dratanor.SpreadsheetML;
using Xunit;

namespace Dratanor.Tests.Foundation;

public class MaybeTests
{
    private const string SpreadsheetNamespace = "urn:schemas-microsoft-com:office:spreadsheet";

    [Fact]
    public void AColumnWithoutAStyleReadsAsEmptyAndOneWithAStyleAsItsId()
    {
        // A column element without a StyleID attribute, read as the third column.
        var plain = Column.Read(new XElement(XName.Get("Column", SpreadsheetNamespace)), expectedIndex: 2);
        var styled = Column.Read(
            new XElement(XName.Get("Column", SpreadsheetNamespace), new XAttribute(XName.Get("StyleID", SpreadsheetNamespace), "s21")),
            expectedIndex: 0);

        Assert.False(plain.StyleId.HasValue);
        // Value on an empty Maybe throws rather than returning a default.
        Assert.Throws<InvalidOperationException>(() => plain.StyleId.Value);
        Assert.Empty(plain.StyleId);
        Assert.True(styled.StyleId.HasValue);
        Assert.Equal("s21", styled.StyleId.Value);
        // A filled Maybe enumerates as its single value.
        Assert.Equal(new[] { "s21" }, styled.StyleId);
    }

    [Fact]
    public void PipingRunsTheFunctionOnlyWhenThereIsAValue()
    {
        var calls = 0;
        Func<string, string> shout = text => { calls++; return text + "!"; };

        Assert.False(Maybe<string>.Empty.PipeMaybe(shout).HasValue);
        Assert.False(default(Maybe<string>).PipeNullable(text => text.Length).HasValue);
        // Neither pipe ran its function on the empty or default Maybe.
        Assert.Equal(0, calls);

        Assert.Equal("go!", new Maybe<string>("go").PipeMaybe(shout).Value);
        Assert.Equal(1, calls);
        // A string is not a Uri, so As gives an empty Maybe.
        Assert.False("text".As<Uri>().HasValue);
        // Null cannot fill a Maybe; the empty Maybe stands for no value.
        Assert.Throws<ArgumentNullException>(() => new Maybe<string>(null));
    }
}
