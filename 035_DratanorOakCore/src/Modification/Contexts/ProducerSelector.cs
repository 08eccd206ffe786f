/*
 * Matches nodes whose producer is exactly the one given at construction, without climbing producer
 * parents.
 */
using System;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ProducerSelector : ISyntaxNodeSelector
    {
        #region Constructors

        public ProducerSelector(ISyntaxNodeProducer producer)
        {
            // A null producer is refused at construction, so Accepts never compares against null.
            _producer = producer ?? throw new ArgumentNullException(nameof(producer));
        }

        #endregion Constructors

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // On the interface type, == compares references, so an equal but distinct producer
            // instance does not match.
            return path.Current.Annotation.Producer == _producer;
        }

        #endregion ISyntaxNodeSelector

        #region Fields

        private readonly ISyntaxNodeProducer _producer;

        #endregion Fields
    }
}
