
/*
 * Entry point for design factories; only the table design factory is exposed.
 */
namespace Dratanor.Oak.Core.Designs;

public interface IDesignFactory
{
    ITableObjectDesignFactory Table { get; }
}
