using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows;
using Dratanor.Elements.Results;
using Dratanor.Foundation;

namespace Dratanor.Oak.UI.Gizmos
{
    /// <summary>
    /// Builds the overlay of a rendered element: it asks each gizmo builder in turn and takes the
    /// first overlay one of them makes; builders call it back for the element's children.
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

            return Maybe<UIElement>.Empty;
        }
    }
}
