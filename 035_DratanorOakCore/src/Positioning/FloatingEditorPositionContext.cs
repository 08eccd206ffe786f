namespace Dratanor.Oak.Core.Positioning;

/// <summary>
/// Opens a floating editor at the mouse position.
/// </summary>
public sealed class FloatingEditorPositionContext : IFloatingEditorPositionContext
{
    public static FloatingEditorPositionContext MousePositionInstance { get; } = new FloatingEditorPositionContext();
}
