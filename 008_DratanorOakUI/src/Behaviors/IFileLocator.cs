/*
 * Locate returns file paths as strings; Result is a separate boolean outcome.
 */
using System.Collections.Generic;

namespace Dratanor.Oak.UI.Behaviors
{
    public interface IFileLocator
    {
        bool Result { get; }

        IEnumerable<string> Locate();
    }
}
