namespace Dratanor.Oak.Core.Positioning;

/// <summary>
/// Something the user interface is asked to do, such as open a floating editor; the UI manager
/// hands it to the handler registered for its type.
/// </summary>
public interface IUIOperation
{
}
