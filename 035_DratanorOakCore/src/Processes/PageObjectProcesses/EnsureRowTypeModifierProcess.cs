/*
 * Makes sure a page object's modifier collection holds a modifier whose include filters contain a
 * RowTypeFilter for the configured dimension type. When the type is Header, Subheader or Footer,
 * Resolve hands the object back unchanged. For any other type, EnsureModifier searches the
 * flattened collection and returns it as is when a match exists. If nothing matches, it builds a
 * modifier, clones it through the unique cloner and appends the clone, and WithModifiers puts the
 * result on the page object.
 */
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;
using System;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public class EnsureRowTypeModifierProcess : IProcess<IModifiablePageObject, IModifiablePageObject>
{
	private readonly DimensionType _dimensionType;
	private readonly IUniqueCloner<IModifier> _uniqueCloner;

	public EnsureRowTypeModifierProcess(DimensionType dimensionType, IUniqueCloner<IModifier> uniqueCloner)
	{
		_dimensionType = dimensionType;
		_uniqueCloner = uniqueCloner;
	}

	/// <summary>
	/// Every arm of this switch throws NotSupportedException, so reaching this call ends Resolve
	/// with that exception and no modifier is added.
	/// </summary>
	private IModifier CreateModifier()
	{
		return _dimensionType switch
		{
			DimensionType.Header => throw new NotSupportedException(_dimensionType.GetType().ToString()),
			DimensionType.Subheader => throw new NotSupportedException(_dimensionType.GetType().ToString()),
			DimensionType.Footer => throw new NotSupportedException(_dimensionType.GetType().ToString()),
			_ => throw new NotSupportedException(_dimensionType.GetType().ToString())
		};
	}

	private ModifierCollection EnsureModifier(ModifierCollection modifiers)
	{
		// Only the Include filters of each modifier's core are checked, and a filter counts only
		// when its DimensionType equals the configured one.
		if (modifiers.Flatten().Any(x => x.ModifierCore.Include.Any(f => f is RowTypeFilter c && c.DimensionType == _dimensionType)))
		{
			return modifiers;
		}

		var modifier = CreateModifier();
		var clone = _uniqueCloner.Clone(modifier);
		return modifiers.Add(clone);
	}

	public IModifiablePageObject Resolve(IModifiablePageObject pageObject)
	{
		// This guard runs before EnsureModifier, so these three types never reach the search or
		// CreateModifier.
		if (_dimensionType is DimensionType.Header or DimensionType.Subheader or DimensionType.Footer)
		{
			return pageObject;
		}

		var modifiers = EnsureModifier(pageObject.Modifiers);
		return pageObject.WithModifiers(modifiers);
	}
}
