using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Controls;
using Dratanor.Elements.Results;
using Dratanor.Foundation;

namespace Dratanor.Oak.UI.Gizmos
{
    /// <summary>
    /// Builds the overlay of a rendered element: it asks each gizmo builder in turn and takes the
    /// first overlay one of them makes; builders call it back for the element's children. An
    /// element that no builder takes is a container: its children's overlays are laid over it.
    /// </summary>
    public sealed class GizmoRootBuilder
    {
        private readonly ImmutableArray<IGizmoBuilder> _builders;

        public GizmoRootBuilder(IEnumerable<IGizmoBuilder> builders)
        {
            _builders = builders?.ToImmutableArray() ?? throw new ArgumentNullException(nameof(builders));
        }

        public Maybe<UIElement> Build(RenderResult renderResult)
        {
            if (renderResult == null)
                return Maybe<UIElement>.Empty;

            foreach (var builder in _builders)
            {
                var gizmo = builder.Build(renderResult, this);
                if (gizmo.HasValue)
                    return gizmo;
            }

            return BuildChildren(renderResult);
        }

        /// <summary>
        /// The overlays of the element's children, each where the child is drawn within the element;
        /// empty when none of them has one.
        /// </summary>
        public Maybe<UIElement> BuildChildren(RenderResult renderResult)
        {
            Canvas container = null;
            foreach (var child in renderResult.ChildResults)
            {
                var gizmo = Build(child);
                if (!gizmo.HasValue)
                    continue;

                container ??= new Canvas { Width = renderResult.RenderBounds.Width, Height = renderResult.RenderBounds.Height };
                Canvas.SetLeft(gizmo.Value, child.RenderBounds.Left - renderResult.RenderBounds.Left);
                Canvas.SetTop(gizmo.Value, child.RenderBounds.Top - renderResult.RenderBounds.Top);
                container.Children.Add(gizmo.Value);
            }

            return container;
        }
    }
}
