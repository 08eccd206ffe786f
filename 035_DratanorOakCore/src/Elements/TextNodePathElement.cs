namespace Dratanor.Oak.Core.Elements;

/// <summary>
/// A node path element that holds the text of its node (a chart label, a table cell).
/// </summary>
public interface TextNodePathElement : INodePathElement
{
}
