/*
 * Declares the contracts nested in the label gizmo: one finds the plot customization target for a
 * dragged annotation on a page object, the other gives a candidate drop position's bounds and
 * placement.
 */
using System.Windows;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.UI.Gizmos;

public partial class LabelGizmo
{
    public interface ICustomizationPlotTargetProvider
    {
        StaticCustomizationPlotTarget GetTarget(
            PageObjectKey pageObjectKey,
            ISyntaxNodeAnnotation dragged);
    }

    public interface ILabelDropTarget
    {
        Rect Bounds { get; }

        ILabelPlacement LabelPlacement { get; }
    }
}
