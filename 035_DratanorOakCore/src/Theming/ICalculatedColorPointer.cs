namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// A colour pointer worked out from the colours around it, such as a high-contrast colour.
/// </summary>
public interface ICalculatedColorPointer : IColorPointer
{
}
