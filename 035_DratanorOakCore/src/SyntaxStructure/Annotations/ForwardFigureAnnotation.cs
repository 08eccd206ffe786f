namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// Marks the figures drawn in front on a Gantt chart's plot area: its bars, laid over the
/// activity's processes. The name is the one the Gantt style inspector selects them by.
/// </summary>
public interface ForwardFigureAnnotation : ISyntaxNodeAnnotation
{
}
