namespace Dratanor.Oak.Core.Designs;

/// <summary>
/// Gives the table pipeline the designs of its table objects.
/// </summary>
public sealed class DesignFactory : IDesignFactory
{
    /// <inheritdoc/>
    public ITableObjectDesignFactory Table { get; } = new TableObjectDesignFactory();
}
