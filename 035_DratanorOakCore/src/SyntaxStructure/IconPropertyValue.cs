/*
 * A property value that names an icon by key and looks up its definition through the ambient
 * context's external references. It tags the result with the origin given at construction.
 */
using Dratanor.Oak.Core.OptionProviders;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class IconPropertyValue : ISyntaxPropertyValidationValue<IconDefinition>
{
	private readonly IconKey _iconKey;
	
	private readonly PropertyOrigin _origin;
	
	public IconPropertyValue(IconKey iconKey, PropertyOrigin origin)
	{
		_iconKey = iconKey;
		_origin = origin;
	}
	
	private IconDefinition ResolveValueCore(ISyntaxAmbientContext ambientContext)
	{
		return ambientContext.ResolveExternalReference<IconKey, IconDefinition>(_iconKey);
	}

	public ITraceableValue<IconDefinition> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<IconDefinition> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
	{
		// The result depends only on the key and the context; the chain, properties and
		// calculations play no part in it.
		return new TraceableValue<IconDefinition>(ResolveValueCore(ambientContext), _origin);
	}

	public bool Validate(ISyntaxAmbientContext ambientContext)
	{
		return ambientContext.ValidateExternalReference<IconKey, IconDefinition>(_iconKey);
	}
}
