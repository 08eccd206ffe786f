/*
 * Data-equatable shape with a key, a render position and a shape type. Nudge takes a Vector2 delta
 * and returns a shape, and CreateNode builds a syntax node from a package, an owner and a chart
 * direction. The With methods return shapes carrying the new key or position.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

using System.Numerics;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

public interface IAuxiliaryShape : IDataEquatable<IAuxiliaryShape>
{
	AuxiliaryShapeKey Key { get; }
	RenderPosition RenderPosition { get; }
	AuxiliaryShapeType ShapeType { get; }

	IAuxiliaryShape Nudge(Vector2 delta);
	SyntaxNode CreateNode(ISyntaxPackage package, PlotDefinitionProducer owner, ChartDirection chartDirection);

	IAuxiliaryShape WithKey(AuxiliaryShapeKey key);
	IAuxiliaryShape WithRenderPosition(RenderPosition renderPosition);
}
