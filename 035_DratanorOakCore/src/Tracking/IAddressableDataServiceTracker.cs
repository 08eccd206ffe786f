/*
 * Tracker contract exposing an optional file path and accepting a reported one.
 */
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.Tracking
{
    public interface IAddressableDataServiceTracker
    {
        IFilePath? Address { get; }

        void ReportAddress(IFilePath path);
    }
}
