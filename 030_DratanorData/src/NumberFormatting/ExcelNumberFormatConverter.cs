using System.Collections.Immutable;

namespace Dratanor.Data.NumberFormatting;

/// <summary>
/// Turns a parsed Excel number format into a composite number format. As in Excel, one number
/// section serves every value (negative values get a minus in front), a second one serves negative
/// values (shown without their sign) and a third one zero.
/// </summary>
public static class ExcelNumberFormatConverter
{
    public static CompositeNumberFormat CreateFromExcelFormat(ExcelNumberFormat excelNumberFormat, NumberFormatLocalizationInfo localizationInfo)
    {
        ArgumentNullException.ThrowIfNull(excelNumberFormat);

        var sections = excelNumberFormat.Sections
            .OfType<ExcelNumberFormatSection>()
            .Select(s => CreateSectionFromExcel(s.Entities, s.Scale, s.UseThousandSeperator))
            .ToArray();

        return sections.Length switch
        {
            0 => CompositeNumberFormat.CreateDefault(localizationInfo),
            1 => new CompositeNumberFormat(sections[0], localizationInfo),
            2 => new CompositeNumberFormat(sections[0], sections[1], localizationInfo),
            _ => new CompositeNumberFormat(sections[0], sections[1], sections[2], localizationInfo),
        };
    }

    /// <summary>
    /// The digit placeholders, the decimal point and the text between them make the value mask;
    /// text before and after the value, the general value, percent and currency signs and repeated
    /// characters become segments of their own.
    /// </summary>
    public static NumberFormatSection CreateSectionFromExcel(ImmutableArray<FormattingEntity> entities, int scale, bool useThousandSeperator)
    {
        var firstValue = entities.IndexOf(entities.FirstOrDefault(e => e is FormattingValueEntity));
        var lastValue = entities.LastIndexOf(entities.LastOrDefault(e => e is FormattingValueEntity));

        var segments = ImmutableArray.CreateBuilder<INumberFormatSegment>();
        var mask = ImmutableArray.CreateBuilder<IValueMaskPlaceholder>();

        for (var i = 0; i < entities.Length; i++)
        {
            var entity = entities[i];
            var visible = entity.Visibility == EntityVisibility.Visible;
            var inValue = firstValue >= 0 && i >= firstValue && i <= lastValue;

            switch (entity)
            {
                case FormattingValueEntity value:
                    mask.Add(value.Placeholder switch
                    {
                        EntityNumberPlaceholder.Zero => NumberPlaceholder.Zero,
                        EntityNumberPlaceholder.Hash => NumberPlaceholder.Hash,
                        EntityNumberPlaceholder.QuestionMark => NumberPlaceholder.QuestionMark,
                        _ => DecimalPointPlaceholder.Instance,
                    });
                    if (i == lastValue)
                    {
                        segments.Add(new NumberFormatValueSegment(mask.ToImmutable()));
                    }
                    break;
                case FormattingDecoratorEntity decorator when inValue:
                    mask.Add(new TextPlaceholder(decorator.Content, visible));
                    break;
                case FormattingDecoratorEntity { Repeatability: EntityRepeatability.Repeatable } decorator:
                    segments.Add(new NumberFormatRepeaterSegment(decorator.Content[0]));
                    break;
                case FormattingDecoratorEntity decorator:
                    segments.Add(new NumberFormatTextSegment(decorator.Content, visible));
                    break;
                case FormattingGeneralEntity:
                    segments.Add(new NumberFormatGeneralSegment());
                    break;
                case FormattingPercentEntity:
                    segments.Add(new NumberFormatPercentSegment());
                    break;
                case FormattingCurrencyEntity:
                    segments.Add(new NumberFormatCurrencySegment());
                    break;
            }
        }

        return new NumberFormatSection(segments.ToImmutable(), scale, useThousandSeperator);
    }
}
