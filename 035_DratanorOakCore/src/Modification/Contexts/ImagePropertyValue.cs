/*
 * Supplies an image resource as a property value by looking up a resource item key in the ambient
 * context. The result carries the origin given at construction, so later code can see where the
 * value came from. Validate checks in advance the same two conditions that resolution depends on:
 * the key must resolve, and the item must be an image.
 */
using System.Collections.Generic;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ImagePropertyValue : ISyntaxPropertyValidationValue<IImageResource>
    {
        private readonly PropertyOrigin _origin;
        private readonly ResourceItemKey _resourceItemKey;

        public ImagePropertyValue(ResourceItemKey resourceItemKey, PropertyOrigin origin)
        {
            _resourceItemKey = resourceItemKey;
            _origin = origin;
        }

        /// <summary>
        /// The chained resolver, property collection and calculations are accepted only to match
        /// the interface signature; the lookup uses just the ambient context and the key.
        /// </summary>
        private IImageResource ResolveValueCore(ISyntaxAmbientContext ambientContext,ISyntaxChainedValueResolver<IImageResource> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            if (ambientContext.ResolveExternalReference<ResourceItemKey, IResourceItem>(_resourceItemKey) is IImageResource value)
            {
                return value;
            }
            
            // A key that resolves to an item that is not an image fails here, in the same way as a
            // key that does not resolve at all.
            throw new KeyNotFoundException("Could not resolve image resource value");
        }

        public ITraceableValue<IImageResource> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<IImageResource> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            return new TraceableValue<IImageResource>(ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);
        }

        /// <summary>
        /// The reference is validated before it is resolved, so a key that does not resolve gives
        /// false here and does not reach the resolve call.
        /// </summary>
        public bool Validate(ISyntaxAmbientContext ambientContext)
        {
            if (!ambientContext.ValidateExternalReference<ResourceItemKey, IResourceItem>(_resourceItemKey))
            {
                return false;
            }

            return ambientContext.ResolveExternalReference<ResourceItemKey, IResourceItem>(_resourceItemKey) is IImageResource;
        }
    }
}
