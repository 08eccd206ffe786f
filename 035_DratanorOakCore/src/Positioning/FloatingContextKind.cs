namespace Dratanor.Oak.Core.Positioning;

/// <summary>
/// How a floating editor is placed and which other floating editors it replaces: the handler
/// of a floating operation reads it.
/// </summary>
public enum FloatingContextKind
{
    Global,
    DataEditor,
    Dialog,
    DistinctByContextIdentifier,
    FloatingWindow,
    Folloper,
    MouseContext,
    RelativeToMouse
}
