/*
 * Accepts a node whose own annotation is a series label of the label type given at construction;
 * only the node's own annotation is checked, not its ancestors, and other label types are
 * rejected.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using SyntaxAnnotation = Dratanor.Oak.Core.SyntaxStructure.Annotations.SyntaxAnnotation;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class SeriesLabelTypeSelector : ISyntaxNodeSelector
    {
        private readonly SeriesLabelType _type;

        public SeriesLabelTypeSelector(SeriesLabelType type)
        {
            _type = type;
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is SeriesLabelAnnotation annotation && annotation.Type == _type;
        }
    }
}
