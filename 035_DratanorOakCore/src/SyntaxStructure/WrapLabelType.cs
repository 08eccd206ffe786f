namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// The kind of page object whose text nodes the label decorator wraps.
/// </summary>
public enum WrapLabelType
{
    Table,
    Gantt,
    Graphics,
}
