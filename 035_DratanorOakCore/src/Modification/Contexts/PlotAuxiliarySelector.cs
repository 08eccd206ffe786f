/*
 * Matches a node whose own annotation is an auxiliary syntax annotation carrying the modifier
 * auxiliary key given at construction. Any other annotation is rejected before the key is looked
 * at.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class PlotAuxiliarySelector : ISyntaxNodeSelector
    {
        #region Constructors
        public PlotAuxiliarySelector(ModifierAuxiliaryKey key)
        {
            _key = key;
        }
        #endregion Constructors

        #region ISyntaxNodeSelector
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (!(path.Current.Annotation is IAuxiliarySyntaxAnnotation auxiliaryAnnotation))
            {
                return false;
            }

            // Only the current node is checked, so the children of an auxiliary node do not match
            // through it.
            return auxiliaryAnnotation.AuxiliaryKey == _key;
        }

        #endregion ISyntaxNodeSelector

        #region Fields

        private readonly ModifierAuxiliaryKey _key;

        #endregion Fields
    }
}
