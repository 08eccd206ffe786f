/*
 * Targets the marker graphics of one modifier auxiliary, picked by its ModifierAuxiliaryKey. The
 * selector pairs an AuxiliaryMarkerGraphicsAnnotation type test with a descendant-of test on that
 * auxiliary; it is built once and then cached. Equality, hashing and serialization rest on the key
 * alone.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class SingleAuxiliaryMarkerCustomizationTarget : IStaticCustomizationTarget
{
	/// <summary>
	/// Set on the first GetSelector call. The key is get-only, so the cached selector never goes
	/// stale.
	/// </summary>
	private AllSelector _selector;

	public SingleAuxiliaryMarkerCustomizationTarget(ModifierAuxiliaryKey auxiliaryKey)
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
		if (other is SingleAuxiliaryMarkerCustomizationTarget target)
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
		return -1462891949 + AuxiliaryKey.GetHashCode();
	}

	public ISyntaxNodeSelector GetSelector()
	{
		return _selector ?? (_selector = new AllSelector(new AnnotationTypeSelector<AuxiliaryMarkerGraphicsAnnotation>(), new DescendantsOfSelector(new AuxiliarySelector(AuxiliaryKey))));
	}

	public bool IsSubsetOf(IStaticCustomizationTarget target)
	{
		if (target is AllAuxiliaryMarkerCustomizationTarget)
		{
			return true;
		}
		// Besides the all-marker target, only an instance of this type with an equal key counts as
		// containing this one.
		return Equals(target);
	}

	public sealed class Serializer : CompositeSerializer<SingleAuxiliaryMarkerCustomizationTarget>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			// Id 0 identifies the key in stored data, so it must stay the same for saved targets
			// to load.
			RegisterMember<ModifierAuxiliaryKey>(0u, "AuxiliaryKey");
		}
	}
}
