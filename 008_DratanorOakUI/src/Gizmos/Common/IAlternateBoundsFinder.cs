/*
 * Preview lookups for alternate bounds. The two GetContext overloads each return a Maybe: one
 * gives a Gantt context, the other a context for a given plot definition key. Preview takes a
 * context, a change process, and a predicate that picks syntax node paths. It returns a nullable
 * Rect, so callers must handle a null result.
 */
using System;
using System.Windows;
using Dratanor.Foundation;
using Dratanor.Foundation.Algorithms;
using Dratanor.Library.Collections;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using ImmutableDictionary = System.Collections.Immutable.ImmutableDictionary;
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Gizmos.Gantt;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public interface IAlternateBoundsFinder
    {
        Maybe<GanttPreviewContext> GetContext();
        Maybe<PlotDefinitionPreviewContext> GetContext(PlotDefinitionKey plotDefinitionKey);
        Rect? Preview(IPreviewContext context, ProjectVisitorProcess changeProcess, Func<ISyntaxNodePath, bool> nodeFinder);
    }
}
