/*
 * Builds an optional UIElement from a render result, using a GizmoRootBuilder.
 */
using System.Windows;
using Dratanor.Elements.Results;
using Dratanor.Foundation;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface IGizmoBuilder
    {
        Maybe<UIElement> Build(RenderResult renderResult, GizmoRootBuilder builder);
    }
}
