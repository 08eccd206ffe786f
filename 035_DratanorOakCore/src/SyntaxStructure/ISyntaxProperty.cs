namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Marker for a property of a syntax node; the implementing type is the key and TValue the type of
/// its value.
/// </summary>
public interface ISyntaxProperty<TValue>
{
}
