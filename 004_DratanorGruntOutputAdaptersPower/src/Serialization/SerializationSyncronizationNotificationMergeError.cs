/*
 * Merge-error notification that carries no data. Equals checks only the type, so every instance
 * equals every other and all share one hash code.
 */
using Dratanor.Oak.Core.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    /// <summary>
    /// Notification that describes a merge error
    /// </summary>
    public class SerializationSyncronizationNotificationMergeError : IProjectMergeNotification
    {
        public override bool Equals(object obj)
        {
            return obj is SerializationSyncronizationNotificationMergeError;
        }

        public override int GetHashCode()
        {
            return 346324;
        }
    }
}
