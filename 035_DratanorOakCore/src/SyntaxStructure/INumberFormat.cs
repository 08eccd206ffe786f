namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// The number format a text node renders its numbers with; FormattedNumberRenderer knows the
/// kinds.
/// </summary>
public interface INumberFormat
{
}
