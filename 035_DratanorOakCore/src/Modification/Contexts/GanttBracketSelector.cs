/*
 * Accepts only a node whose own annotation is a Gantt bracket with the given bracket key;
 * ancestors and descendants of that bracket are not matched.
 */
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class GanttBracketSelector : ISyntaxNodeSelector
    {
        public GanttBracketSelector(GanttBracketKey bracketKey)
        {
            BracketKey = bracketKey;
        }

        /// <summary>
        /// Readable so callers can tell which bracket the selector targets.
        /// </summary>
        public GanttBracketKey BracketKey { get; }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is GanttBracketAnnotation annotation && annotation.BracketKey == BracketKey;
        }
    }
}
