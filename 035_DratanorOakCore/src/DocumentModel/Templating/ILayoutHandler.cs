namespace Dratanor.Oak.Core.DocumentModel.Templating;

/// <summary>
/// Places new page objects on a page.
/// </summary>
public interface ILayoutHandler
{
    IPositionDefinition GetNextPosition();
}
