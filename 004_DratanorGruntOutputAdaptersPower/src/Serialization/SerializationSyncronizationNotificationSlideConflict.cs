/*
 * Notification naming the slide id whose two page versions conflicted. Instances compare equal
 * when their slide ids match, so duplicates are recognized by value.
 */
using System.Collections.Generic;
using Dratanor.Oak.Core.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    /// <summary>
    /// Notification that describes a slide conflict
    /// </summary>
    public class SerializationSyncronizationNotificationSlideConflict : IProjectMergeNotification
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="slideId">The slide id</param>
        public SerializationSyncronizationNotificationSlideConflict(int slideId)
        {
            SlideId = slideId;
        }

        /// <summary>
        /// The slide Id
        /// </summary>
        public int SlideId { get; }

        public override bool Equals(object obj)
        {
            var other = obj as SerializationSyncronizationNotificationSlideConflict;
            return other != null && SlideId == other.SlideId;
        }

        /// <summary>
        /// Adds the slide id's hash to a constant, so equal ids give equal hashes as Equals
        /// requires. In the default unchecked context the int addition wraps on overflow instead of
        /// throwing.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 460171812;
            hashCode = hashCode + EqualityComparer<int>.Default.GetHashCode(SlideId);
            return hashCode;
        }
    }
}
