/*
 * Lists the possible label placements for a syntax node on a page object. plotKind is nullable, so
 * callers may pass no plot kind.
 */
using System.Collections.Generic;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface ILabelPlacementProvider
    {
        IEnumerable<ILabelPlacement> GetPossibleLabelPlacements(ISyntaxNodePath nodePath, PlotKind? plotKind, PageObjectKey pageObjectKey);
    }
}
