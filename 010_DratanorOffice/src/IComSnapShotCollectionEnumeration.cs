using System.Collections.Generic;

namespace Dratanor.Office
{
    /// <summary>
    /// Enumerates the native items of a collection that the host offers no index for.
    /// </summary>
    public interface IComSnapShotCollectionEnumeration<TNative>
    {
        IEnumerator<TNative> GetEnumerator();
    }
}
