using System;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.NotificationSystem
{
    /// <summary>
    /// Warning that the workbook at FilePath is not open. Two instances are equal only when their
    /// FilePath values are equal, and the hash uses the same field.
    /// </summary>
    public sealed class WorkbookNotOpenPageObjectNotification : IPageObjectNotification, IEquatable<IPageObjectNotification>, IEquatable<WorkbookNotOpenPageObjectNotification>
    {
        public WorkbookNotOpenPageObjectNotification(IFilePath filePath)
        {
            FilePath = filePath;
        }

        public IFilePath FilePath { get; }
        public NotificationSeverity Severity => NotificationSeverity.Warning;

        /// <summary>
        /// Notifications of any other type are never equal to this one.
        /// </summary>
        public bool Equals(IPageObjectNotification other)
        {
            return other is WorkbookNotOpenPageObjectNotification item && Equals(item);
        }

        public bool Equals(WorkbookNotOpenPageObjectNotification other)
        {
            //Optimization for a common success case.
            if (ReferenceEquals(this, other))
                return true;

            //Return true if the fields match.
            //Note that the base class is not invoked because it is
            //System.Object, which defines Equals as reference equality.
            return other != null &&
                other.FilePath.Equals(FilePath);
        }

        public override bool Equals(object obj)
        {
            return obj is WorkbookNotOpenPageObjectNotification item && Equals(item);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(FilePath);
        }
    }
}
