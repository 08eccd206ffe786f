/*
 * Targets the nodes of one modifier auxiliary, picked by its ModifierAuxiliaryKey, and compares,
 * hashes and serializes by that key alone. Besides its own selector it hands out the
 * SingleAuxiliaryLabelCustomizationTarget for the same key, so callers can move from the auxiliary
 * to its labels.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class SingleAuxiliaryCustomizationTarget : IAuxiliaryStaticCustomizationTarget, IStaticCustomizationTarget
{
	public SingleAuxiliaryCustomizationTarget(ModifierAuxiliaryKey auxiliaryKey)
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
		if (other is SingleAuxiliaryCustomizationTarget target)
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
		if (obj is IStaticCustomizationTarget target)
		{
			return Equals(target);
		}
		return false;
	}

	/// <summary>
	/// The returned label target shares this key, so its selector finds AuxiliaryLabelAnnotation
	/// nodes below the very auxiliary this target selects.
	/// </summary>
	public IStaticCustomizationTarget GetAuxiliaryLabelCustomizationTarget()
	{
		return new SingleAuxiliaryLabelCustomizationTarget(AuxiliaryKey);
	}

	public override int GetHashCode()
	{
		return -145781358 + AuxiliaryKey.GetHashCode();
	}

	public ISyntaxNodeSelector GetSelector()
	{
		// Unlike the fill, label and marker targets for an auxiliary, this selector matches the
		// auxiliary node itself rather than an annotation type below it.
		return new AuxiliarySelector(AuxiliaryKey);
	}

	public bool IsSubsetOf(IStaticCustomizationTarget target)
	{
		// Another single-auxiliary target contains this one only when the keys are equal, while
		// the all-auxiliaries target contains every instance.
		return target switch
		{
			SingleAuxiliaryCustomizationTarget other => Equals(other), 
			AllAuxiliariesCustomizationTarget _ => true, 
			_ => false, 
		};
	}

	public sealed class Serializer : CompositeSerializer<SingleAuxiliaryCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<ModifierAuxiliaryKey>(0u, "AuxiliaryKey");
		}
	}
}
