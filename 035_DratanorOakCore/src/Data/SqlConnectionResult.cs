/*
 * Holds the new SQL data service, the service it replaces, and a key map.
 */
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Cloning;

namespace Dratanor.Oak.Core.Data;

public sealed record SqlConnectionResult(
    SqlDataService SqlDataService,
    IDataService Original,
    KeyMap DataKeyMap
);
