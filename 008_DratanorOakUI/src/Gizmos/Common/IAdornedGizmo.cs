/*
 * A gizmo that returns its adorners as a sequence of FrameworkElements.
 */
using System.Collections.Generic;
using System.Windows;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public interface IAdornedGizmo
    {
        IEnumerable<FrameworkElement> GetAdorners();
    }
}
