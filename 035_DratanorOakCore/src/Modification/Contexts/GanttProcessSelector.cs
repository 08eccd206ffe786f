/*
 * Accepts only a node whose own annotation is a Gantt process with the given process key; nodes
 * further down inside that process are not matched, since only the current annotation is checked.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class GanttProcessSelector : ISyntaxNodeSelector
    {
        private readonly GanttProcessKey _key;

        public GanttProcessSelector(GanttProcessKey key)
        {
            _key = key;
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is GanttProcessAnnotation annotation && annotation.Key == _key;
        }
    }
}
