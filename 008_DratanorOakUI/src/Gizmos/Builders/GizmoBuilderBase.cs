using System.Windows;
using Dratanor.Elements;
using Dratanor.Elements.Results;
using Dratanor.Foundation;

namespace Dratanor.Oak.UI.Gizmos.Builders
{
    /// <summary>
    /// A gizmo builder for one kind of element: other elements are left to the other builders.
    /// </summary>
    public abstract class GizmoBuilderBase<TElement> : IGizmoBuilder
        where TElement : Element
    {
        public Maybe<UIElement> Build(RenderResult renderResult, GizmoRootBuilder builder)
        {
            return renderResult.Element is TElement element
                ? OnBuild(element, renderResult, builder)
                : Maybe<UIElement>.Empty;
        }

        public abstract Maybe<UIElement> OnBuild(TElement element, RenderResult renderResult, GizmoRootBuilder builder);
    }
}
