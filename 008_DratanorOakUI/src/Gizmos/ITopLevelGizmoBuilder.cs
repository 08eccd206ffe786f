/*
 * Builds a background element and a main element from the same render result.
 */
using Dratanor.Elements.Results;
using System.Windows;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface ITopLevelGizmoBuilder
    {
        UIElement BuildBackground(RenderResult renderResult);
        UIElement Build(RenderResult renderResult);
    }
}
