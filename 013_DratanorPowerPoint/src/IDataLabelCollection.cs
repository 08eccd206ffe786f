/*
 * Enumerates data labels and fetches one by integer index.
 */
using System.Collections.Generic;

namespace Dratanor.PowerPoint {
    public interface IDataLabelCollection : IEnumerable<IDataLabel> {
        int Count { get; }

        IDataLabel Item(int index);
    }
}
