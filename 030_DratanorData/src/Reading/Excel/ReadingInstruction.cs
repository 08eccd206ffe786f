/*
 * Bundles the read options as an immutable record. The Is properties sort an instance into the
 * cheaper read paths it permits, the With methods return changed copies, and a nested serializer
 * stores the six members by position.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Reading.Excel;

/// <summary>
/// What a read of Excel data takes besides the values: number formats, text and interior styles
/// and formulas.
/// </summary>
public sealed record ReadingInstruction(
    bool Values,
    NumberFormatReading NumberFormatReading,
    TextStyleReadFlag TextStyleReadFlag,
    InteriorStyleReadFlag InteriorStyleReadFlag,
    bool NumberFormats,
    bool Formulas)
{
    /// <summary>Values and complete number formats, no styles.</summary>
    public static ReadingInstruction Default { get; } =
        new(true, NumberFormatReading.Complete, TextStyleReadFlag.None, InteriorStyleReadFlag.None, false, false);

    /// <summary>Values, complete number formats and every text and interior style.</summary>
    public static ReadingInstruction AllStyles { get; } =
        new(true, NumberFormatReading.Complete, TextStyleReadFlag.All, InteriorStyleReadFlag.All, false, false);

    /// <summary>
    /// The Is properties consult only NumberFormatReading and the two style flags; Values,
    /// NumberFormats and Formulas never affect them.
    /// </summary>
    private bool HasNoStyles => TextStyleReadFlag == TextStyleReadFlag.None && InteriorStyleReadFlag == InteriorStyleReadFlag.None;

    public bool IsValuesOnly => NumberFormatReading == NumberFormatReading.None && HasNoStyles;

    /// <summary>
    /// True for any number format reading other than None, as long as no style is requested.
    /// </summary>
    public bool IsValuesAndNumberFormatsOnly => NumberFormatReading != NumberFormatReading.None && HasNoStyles;

    public bool IsSuperOrSubscript => (TextStyleReadFlag & TextStyleReadFlag.SuperSub) != 0;

    /// <summary>
    /// Allows SuperSub bits in the text flag, or no bits at all, and ignores number format reading.
    /// A text flag of SuperSub alone with no interior style makes both this and IsSuperOrSubscript
    /// true.
    /// </summary>
    public bool IsValuesNumberFormatsAndSuperSub =>
        (TextStyleReadFlag & ~TextStyleReadFlag.SuperSub) == TextStyleReadFlag.None
        && InteriorStyleReadFlag == InteriorStyleReadFlag.None;

    /// <summary>
    /// Each With method copies the record through a with expression and changes one member.
    /// </summary>
    public ReadingInstruction WithNumberFormatReading(NumberFormatReading numberFormatReading) => this with { NumberFormatReading = numberFormatReading };

    public ReadingInstruction WithTextStyleReadFlag(TextStyleReadFlag flag) => this with { TextStyleReadFlag = flag };

    public ReadingInstruction WithInteriorStyleReadFlag(InteriorStyleReadFlag flag) => this with { InteriorStyleReadFlag = flag };

    public ReadingInstruction WithReadFormulas(bool readFormulas) => this with { Formulas = readFormulas };

    public sealed class Serializer : CompositeSerializer<ReadingInstruction>
    {
        /// <summary>
        /// Indices 0 to 5 follow the order of the record's positional parameters.
        /// </summary>
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<bool>(0, nameof(Values));
            RegisterMember<NumberFormatReading>(1, nameof(NumberFormatReading));
            RegisterMember<TextStyleReadFlag>(2, nameof(TextStyleReadFlag));
            RegisterMember<InteriorStyleReadFlag>(3, nameof(InteriorStyleReadFlag));
            RegisterMember<bool>(4, nameof(NumberFormats));
            RegisterMember<bool>(5, nameof(Formulas));
        }
    }
}
