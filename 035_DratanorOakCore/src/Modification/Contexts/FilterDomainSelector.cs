using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    /// <summary>
    /// Domains are bit flags: a node matches if its domain shares at least one flag with the
    /// selector's domains.
    /// </summary>
    public sealed class FilterDomainSelector : ISyntaxNodeSelector
    {
        private readonly FilterDomain _domains;

        public FilterDomainSelector(FilterDomain domains)
        {
            _domains = domains;
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var annotation = path.Current.Annotation;

            // A node with no domain is rejected even if the selector has no flags set.
            if (annotation.Domain == FilterDomain.None)
                return false;
            if ((_domains & annotation.Domain) == 0)
                return false;

            // if we examine gantt cell labels, only accept actual text labels. They are affected by date axis
            // granularity filter, which is also of FilterDomain.CellLabels, but should not appear in
            // gantt cell label modifier context.
            if (annotation.Domain == FilterDomain.CellLabels)
                return annotation is GanttCellLabelAnnotation;

            return true;
        }
    }
}
