namespace Dratanor.Elements;

/// <summary>
/// The children an element holds (none, one or many), replaced as a whole when they change.
/// </summary>
public interface IElementNode
{
}
