namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using Annotations;

/// <summary>
/// Matches the Gantt figures drawn as a rectangle: a bar or a process node holding the graphics
/// node its rectangle is drawn from.
/// </summary>
public sealed class RectangleContainerAnnotation : ISyntaxNodeSelector
{
    public static readonly RectangleContainerAnnotation Value = new();

    private RectangleContainerAnnotation()
    {
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) =>
        path.Current.Annotation is GanttBarAnnotation or GanttProcessAnnotation &&
        path.Current.Children.Any(x => x.Annotation is GanttGraphicsAnnotation);
}
