/*
 * Picks a table design for a design key and a table object kind.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Designs;

public interface ITableObjectDesignFactory
{
    ITableObjectDesign GetDesign(DesignKey key, TableObjectKind kind);
}
