namespace Dratanor.Oak.Core.Modification;

/// <summary>
/// Turns a chart color key into the colors it stands for.
/// </summary>
public interface IColorSelector
{
    IColorSource ResolveReference(IChartColorKey key);

    /// <summary>
    /// False when the key points at something that cannot be found.
    /// </summary>
    bool ValidateReference(IChartColorKey key);
}
