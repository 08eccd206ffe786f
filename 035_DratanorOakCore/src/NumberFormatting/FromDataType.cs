/*
 * Data type source, either Excel or Default, with Excel as the zero member.
 */
namespace Dratanor.Oak.Core.NumberFormatting;

public enum FromDataType
{
    Excel,
    Default
}
