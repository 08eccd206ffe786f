/*
 * Accepts a node whose own annotation is a Gantt swimlane annotation with the key given at
 * construction, compared with ==. Nodes nested inside the swimlane do not match.
 */
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class GanttSwimlaneSelector : ISyntaxNodeSelector
{
    public GanttSwimlaneSelector(GanttSwimlaneKey swimlaneKey)
    {
        SwimlaneKey = swimlaneKey;
    }

    public GanttSwimlaneKey SwimlaneKey { get; }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var annotation = path.Current.Annotation as GanttSwimlaneAnnotation;

        return (annotation != null) && (annotation.SwimlaneKey == SwimlaneKey);
    }
}
