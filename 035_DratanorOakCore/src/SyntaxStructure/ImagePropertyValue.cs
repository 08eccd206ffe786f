/*
 * A property value that names a resource item by key and resolves it to an image through the
 * ambient context. Validate checks the same two conditions that ResolveValue needs: the key
 * resolves, and what it resolves to is an image.
 */
using Dratanor.Oak.Core.Resources;
using IImageResource = Dratanor.Oak.Core.Resources.ResourceItems.IImageResource;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ImagePropertyValue : ISyntaxPropertyValidationValue<IImageResource>
{
	private readonly PropertyOrigin _origin;
	private readonly ResourceItemKey _resourceItemKey;

	public ImagePropertyValue(ResourceItemKey resourceItemKey, PropertyOrigin origin)
	{
		_resourceItemKey = resourceItemKey;
		_origin = origin;
	}

	private IImageResource ResolveValueCore(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<IImageResource> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
	{
		// A resolved item that is not an image fails the type test and ends in
		// KeyNotFoundException instead of a null result.
		if (ambientContext.ResolveExternalReference<ResourceItemKey, IResourceItem>(_resourceItemKey) is IImageResource image)
		{
			return image;
		}
		else
		{
			throw new KeyNotFoundException("Could not resolve image resource value");
		}
	}

	public ITraceableValue<IImageResource> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<IImageResource> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
	{
		return new TraceableValue<IImageResource>(ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);
	}

	public bool Validate(ISyntaxAmbientContext ambientContext)
	{
		// The reference is validated first, so the resolve below runs only for a key the context
		// accepts.
		if (!ambientContext.ValidateExternalReference<ResourceItemKey, IResourceItem>(_resourceItemKey))
		{
			return false;
		}

		return ambientContext.ResolveExternalReference<ResourceItemKey, IResourceItem>(_resourceItemKey) is IImageResource;
	}
}
