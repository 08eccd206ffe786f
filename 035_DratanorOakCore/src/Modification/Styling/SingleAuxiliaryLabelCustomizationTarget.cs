/*
 * Targets the label annotations of one modifier auxiliary, picked by its ModifierAuxiliaryKey;
 * SingleAuxiliaryCustomizationTarget creates instances of it for its own key. Equality, hashing
 * and serialization use the key alone, and GetSelector builds a new selector on every call.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class SingleAuxiliaryLabelCustomizationTarget : IAuxiliaryLabelTarget, IStaticCustomizationTarget
{
	public SingleAuxiliaryLabelCustomizationTarget(ModifierAuxiliaryKey auxiliaryKey)
	{
		AuxiliaryKey = auxiliaryKey;
	}

	public ModifierAuxiliaryKey AuxiliaryKey { get; }

	public bool Equals(IStaticCustomizationTarget other)
	{
		if (other == this)
		{
			return true;
		}
		if (other is SingleAuxiliaryLabelCustomizationTarget target)
		{
			return AuxiliaryKey.Equals(target.AuxiliaryKey);
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj == this)
		{
			return true;
		}
		if (obj is IStaticCustomizationTarget other)
		{
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return -145781358 + AuxiliaryKey.GetHashCode();
	}

	public ISyntaxNodeSelector GetSelector()
	{
		// A node matches when it carries AuxiliaryLabelAnnotation and lies below the auxiliary
		// with this key.
		return new AllSelector(new AnnotationTypeSelector<AuxiliaryLabelAnnotation>(), new DescendantsOfSelector(new AuxiliarySelector(AuxiliaryKey)));
	}

	public bool IsSubsetOf(IStaticCustomizationTarget target)
	{
		// The all-labels and all-auxiliary-labels targets both contain every instance. Another
		// instance of this type contains this one only when its key is equal.
		return target switch
		{
			AllLabelsCustomizationTarget _ => true, 
			AllAuxiliaryLabelCustomizationTarget _ => true, 
			SingleAuxiliaryLabelCustomizationTarget target2 => target2.AuxiliaryKey == AuxiliaryKey, 
			_ => false, 
		};
	}

	public sealed class Serializer : CompositeSerializer<SingleAuxiliaryLabelCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<ModifierAuxiliaryKey>(0u, "AuxiliaryKey");
		}
	}
}
