/*
 * Accepts a node whose own annotation is a category label at exactly the configured level; a
 * selector built with level 1 rejects labels at level 0 or 2, as well as nodes of any other
 * annotation type.
 */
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
    public sealed class LabelLevelSelector : ISyntaxNodeSelector
    {
        public LabelLevelSelector(int level)
        {
            Level = level;
        }

        public int Level { get; }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is CategoryLabelAnnotation annotation && annotation.Level == Level;
        }
    }
}
