/*
 * Matches a value axis node whose own key differs from its logical value axis key. Equal keys
 * reject, and so does any annotation that is not a value axis.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class SecondaryValueAxisSelector : ISyntaxNodeSelector
    {
        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (!(path.Current.Annotation is ValueAxisAnnotation valueAxisAnnotation))
            {
                return false;
            }

            return valueAxisAnnotation.ValueAxisKey != valueAxisAnnotation.LogicalValueAxisKey;
        }

        #endregion ISyntaxNodeSelector
    }
}
