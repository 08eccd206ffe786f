namespace Dratanor.Oak.Core.Positioning;

/// <summary>
/// Where a floating editor opens.
/// </summary>
public interface IFloatingEditorPositionContext
{
}
