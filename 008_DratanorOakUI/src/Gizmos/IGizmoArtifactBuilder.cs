/*
 * Two contravariant builders that turn a render artifact and a gizmo source into a UIElement at an
 * offset. The offset is the library geometry Point, not the WPF one. One builder is typed by the
 * artifact kind; the other accepts any IRenderArtifact.
 */
using System.Windows;
using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Point = Dratanor.Library.Geometry.Point;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface IGizmoArtifactBuilder<in TSource, in TArtifact>
        where TArtifact : IRenderArtifact
        where TSource : Core.Rendering.IGizmoSource
    {
        UIElement Build(TArtifact artifact, TSource source, Point offset);
    }

    public interface IGizmoArtifactBuilder<in T>
        where T : Core.Rendering.IGizmoSource
    {
        UIElement Build(IRenderArtifact artifact, T source, Point offset);
    }
}
