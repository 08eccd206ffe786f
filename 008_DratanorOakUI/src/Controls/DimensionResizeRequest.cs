using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// What a dimension resize combo box asks for when its length changes: the arranged row or
    /// column it sits on and the length picked for it.
    /// </summary>
    public sealed record DimensionResizeRequest(GridPanel.DefinitionArrangeResult DimensionArrangeResult, GridLength GridLength);
}
