using System.Collections.Immutable;
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Data.Parsing;

/// <summary>
/// Parses an Excel number format string into its sections, one <see cref="ExcelNumberFormatReader"/>
/// section at a time.
/// </summary>
public sealed class ExcelNumberFormatParser : IExcelNumberFormatParser
{
    public ExcelNumberFormat Parse(string excelCustomNumberFormat)
    {
        ArgumentNullException.ThrowIfNull(excelCustomNumberFormat);

        var reader = new ExcelNumberFormatReader(excelCustomNumberFormat);
        var sections = ImmutableArray.CreateBuilder<IExcelFormatSection>();
        do
        {
            sections.Add(reader.ReadSection());
        } while (reader.CanRead());

        return new ExcelNumberFormat(sections.ToImmutable());
    }
}
