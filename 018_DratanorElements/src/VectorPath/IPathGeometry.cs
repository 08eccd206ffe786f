namespace Dratanor.Elements.VectorPath;

/// <summary>
/// The outline of a path artifact: a geometry, path data text, or several of either.
/// </summary>
public interface IPathGeometry
{
}
