/*
 * Holds one flag per text style property, marking which properties an edit explicitly applies.
 */
namespace Dratanor.Oak.Core.Processes;

public record TextStyleSetMode(
    bool ForegroundColor,
    bool FontSize,
    bool FontWeight,
    bool FontStyle,
    bool FontUnderline
)
{
    public bool AnyApplication => ForegroundColor || FontSize || FontWeight || FontStyle || FontUnderline;
}
