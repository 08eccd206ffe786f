using System;

namespace Dratanor.Oak.Core.Tracking
{
    /// <summary>
    /// Identifies one fetch reported to a tracker; disposing it reports the end of that fetch.
    /// </summary>
    public interface IFetchingToken : IDisposable
    {
    }
}
