/*
 * Creates an optional floating toolbox operation for a placement target at a mouse position, using
 * a view model factory. An empty Maybe means no toolbox was produced.
 */
using System.Windows;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.ContextMenus;
using Dratanor.Oak.UI.Gizmos.Common;
using Dratanor.Oak.UI.Gizmos.Gantt;
using Dratanor.Oak.UI.Operations;
using Dratanor.Oak.UI.Scaling;
using Dratanor.Oak.UI.Services;
using Point = System.Windows.Point;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface ICellToolboxProducer
    {
        Maybe<UIFloatingToolboxOperation> CreateToolbox(UIElement placementTarget, Point mousePosition, IViewModelFactory viewModelFactory);
    }
}
