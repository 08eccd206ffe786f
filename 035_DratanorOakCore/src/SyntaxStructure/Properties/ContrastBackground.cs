/*
 * Two contrast background choices, Ancestors (0) or Page (1).
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public enum ContrastBackground
{
    Ancestors,
    Page,
}
