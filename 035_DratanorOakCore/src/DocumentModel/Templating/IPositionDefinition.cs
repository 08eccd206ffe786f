namespace Dratanor.Oak.Core.DocumentModel.Templating;

/// <summary>
/// Where a page object is placed on its page.
/// </summary>
public interface IPositionDefinition : IEquatable<IPositionDefinition>
{
    /// <summary>
    /// Equality with a tolerance for the small differences of stored coordinates.
    /// </summary>
    bool IsCloseTo(IPositionDefinition other);
}
