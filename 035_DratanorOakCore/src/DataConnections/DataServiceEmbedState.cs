/*
 * Whether a data service keeps its form or is embedded; Keep is the default.
 */
namespace Dratanor.Oak.Core.DataConnections;

public enum DataServiceEmbedState
{
    Keep, Embed
}
