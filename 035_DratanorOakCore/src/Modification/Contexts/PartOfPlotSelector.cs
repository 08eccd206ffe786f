/*
 * Matches nodes produced directly by a plot definition producer whose key equals the key given at
 * construction. Nodes from any other kind of producer are rejected, and so are nodes that sit only
 * indirectly under such a producer.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class PartOfPlotSelector : ISyntaxNodeSelector
    {
        #region Constructors

        public PartOfPlotSelector(PlotDefinitionKey plotDefinitionKey)
        {
            _plotDefinitionKey = plotDefinitionKey;
        }

        #endregion Constructors

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (!(path.Current.Annotation.Producer is PlotDefinitionProducer producer))
            {
                return false;
            }

            // Keys are compared with ==, so the key type's own equality decides the match.
            return producer.PlotDefinitionKey == _plotDefinitionKey;
        }

        #endregion ISyntaxNodeSelector

        #region Fields
        private readonly PlotDefinitionKey _plotDefinitionKey;

        #endregion Fields
    }
}
