/*
 * Targets the fill graphics of one modifier auxiliary, picked by its ModifierAuxiliaryKey.
 * GetSelector combines an AuxiliaryFillGraphicsAnnotation type test with a descendant-of test on
 * that auxiliary and caches the result in _selector. Equality, hashing and serialization use the
 * key alone.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class SingleAuxiliaryFillCustomizationTarget : IStaticCustomizationTarget
{
	/// <summary>
	/// Filled on the first GetSelector call. AuxiliaryKey cannot change after construction, so
	/// reusing the selector keeps its meaning.
	/// </summary>
	private AllSelector _selector;

	public SingleAuxiliaryFillCustomizationTarget(ModifierAuxiliaryKey auxiliaryKey)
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
		if (other is SingleAuxiliaryFillCustomizationTarget target)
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
		return -1462891948 + AuxiliaryKey.GetHashCode();
	}

	public ISyntaxNodeSelector GetSelector()
	{
		return _selector ?? (_selector = new AllSelector(new AnnotationTypeSelector<AuxiliaryFillGraphicsAnnotation>(), new DescendantsOfSelector(new AuxiliarySelector(AuxiliaryKey))));
	}

	public bool IsSubsetOf(IStaticCustomizationTarget target)
	{
		if (target is AllAuxiliaryFillCustomizationTarget)
		{
			return true;
		}
		// Apart from the all-fill target, only an instance of this type with an equal key counts
		// as containing this one, because Equals returns false for any other target type.
		return Equals(target);
	}

	public sealed class Serializer : CompositeSerializer<SingleAuxiliaryFillCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<ModifierAuxiliaryKey>(0u, "AuxiliaryKey");
		}
	}
}
