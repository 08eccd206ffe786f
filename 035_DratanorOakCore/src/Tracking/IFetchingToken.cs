using System;

namespace Dratanor.Oak.Core.Tracking
{
    /// <summary>
    /// Stands for one running acquisition of a connected data service's data; disposing it ends
    /// the acquisition, and data reported with a token of an older source definition is dropped.
    /// </summary>
    public interface IFetchingToken : IDisposable
    {
    }
}
