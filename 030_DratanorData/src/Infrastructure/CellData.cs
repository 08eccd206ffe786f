using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

/// <summary>
/// Represents the content of a cell as a string which may contain some minimal formatting (or nothing) followed
/// by a terminating formula (or nothing).
/// </summary>
public readonly record struct CellData(Text Content, string? Formula = null)
{
    public static readonly CellData Empty = new(Text.Empty);

    /// <summary>
    /// The formatted (or not) text content of a cell.
    /// </summary>
    public Text Content { get; init; } = Content;

    /// <summary>
    /// The formula applying for a cell.
    /// </summary>
    public string? Formula { get; init; } = Formula;

    /// <summary>
    /// Gets the formula if it exists, the plain text of the content otherwise.
    /// </summary>
    public string FormulaOrPlainText => Formula ?? Content.ToPlainText();

    public string PlainText => Content.ToPlainText();

    public static CellData CreateFromSingleText(Text contentOrFormula, bool checkFormula = true)
    {
        // Without the check, text starting with "=" is kept as plain content.
        if (!checkFormula)
            return new(contentOrFormula);

        var text = contentOrFormula.ToPlainText();
        if (!text.StartsWith("=") && !text.StartsWith("'"))
            return new(contentOrFormula);

        // The formula keeps its leading "=" or "'", and the content is dropped, so any formatting
        // in the input is lost.
        return new(Text.Empty, text);
    }

    public CellData WithFormula(string? formula) => this with { Formula = formula };

    /// <summary>
    /// Unlike CreateFromSingleText, this keeps the text as content and also uses its plain form as
    /// the formula.
    /// </summary>
    public static CellData CreateWithTextAsFormula(Text text) => new(text, text.ToPlainText());

    public sealed class Serializer : CompositeSerializer<CellData>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<Text>(0, nameof(CellData.Content));
            RegisterMember<string>(1, nameof(CellData.Formula));
        }
    }
}
