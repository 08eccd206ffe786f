/*
 * Data freshness: up to date, or newer data available; UpToDate is the default value.
 */
namespace Dratanor.Oak.Core.Data;

public enum DataState
{
    UpToDate,
    NewDataAvailable,
}
