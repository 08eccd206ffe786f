/*
 * Given a page and a starting position definition, returns the next legal position for a page
 * object.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;

namespace Dratanor.Oak.Core.Positioning;

public interface IPageObjectPositioning
{
    IPositionDefinition GetNextLegalPosition(Page page, IPositionDefinition position);
}
