/*
 * Highlight that marks the syntax nodes tagged with a Gantt swimlane annotation for the stored
 * swimlane key.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Processes.Highlighting;

public class GanttSwimlaneSeparatorHighlight : IHighlight
{
    public GanttSwimlaneSeparatorHighlight(PageObjectKey pageObjectKey, GanttSwimlaneKey ganttSwimlaneKey)
    {
        PageObjectKey = pageObjectKey;
        GanttSwimlaneKey = ganttSwimlaneKey;
    }

    public GanttSwimlaneKey GanttSwimlaneKey { get; }
    public PageObjectKey PageObjectKey { get; }

    public bool IsHighlighted(PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        // Only the current node's annotation is checked: a node matches when it carries a
        // GanttSwimlaneAnnotation whose SwimlaneKey equals GanttSwimlaneKey, and nodes with any
        // other annotation or none are not highlighted.
        return nodePath.Current.Annotation is GanttSwimlaneAnnotation a && a.SwimlaneKey == GanttSwimlaneKey;
    }
}
