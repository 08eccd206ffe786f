/*
 * Describes a gizmo drawn for a clustered modifier auxiliary: its rectangle, orientation,
 * interaction points and syntax node identifier, plus the category and series it spans from and
 * to. Create builds an auxiliary under a given key from a from/to category pair and a from/to
 * series pair.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Rendering
{
	/// <summary>
	/// A clustered auxiliary gizmo for a <see cref="IClusteredModifierAuxiliary"/>
	/// </summary>
	public interface IClusteredAuxiliaryGizmoSource : IGizmoSource
	{
		Rectangle Bounds { get; }

		StructureDimensionKey FromCategory { get; }

		ValueSourceItemKey FromSeries { get; }

		SyntaxNodeIdentifier Identifier { get; }

		ImmutableArray<InteractionPoint> InteractionPoints { get; }

		Orientation Orientation { get; }

		StructureDimensionKey ToCategory { get; }

		ValueSourceItemKey ToSeries { get; }

		IClusteredModifierAuxiliary Create(ModifierAuxiliaryKey key, StructureDimensionKey fromCategory, StructureDimensionKey toCategory, ValueSourceItemKey fromSeries, ValueSourceItemKey toSeries);
	}
}
