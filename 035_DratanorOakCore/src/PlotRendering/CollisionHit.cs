using System.Diagnostics.CodeAnalysis;

using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering;
/// <summary>
/// Represents a detected collision, with an element and its primitive.
/// </summary>
/// <param name="Element">Element that was (or may have been) hit.</param>
/// <param name="Primitive">Primitive planned to move.</param>
public sealed record CollisionHit(ICollidablePlotElement Element, Rectangle Primitive);
