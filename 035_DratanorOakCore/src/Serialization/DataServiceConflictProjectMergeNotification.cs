/*
 * Wraps a single data service key as a project merge notification, with equality and hashing based
 * only on that key.
 */
using Dratanor.Library;

namespace Dratanor.Oak.Core.Serialization
{
    public class DataServiceConflictProjectMergeNotification : IProjectMergeNotification
    {
        public DataServiceConflictProjectMergeNotification(Dratanor.Data.DataServices.DataServiceKey dataServiceKey)
        {
            DataServiceKey = dataServiceKey;
        }

        public Dratanor.Data.DataServices.DataServiceKey DataServiceKey { get; }

        #region Object Overrides

        /// <summary>
        /// True only when obj is this same notification type and its key compares equal with ==; a
        /// null obj fails the type test.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return (obj is DataServiceConflictProjectMergeNotification && DataServiceKey == (obj as DataServiceConflictProjectMergeNotification)?.DataServiceKey);
        }

        /// <summary>
        /// Adds a fixed offset to the key's hash, so the result depends on the key alone.
        /// </summary>
        public override int GetHashCode()
        {
            return 460171812 + DataServiceKey.GetHashCode();
        }

        #endregion Object Overrides
    }
}
