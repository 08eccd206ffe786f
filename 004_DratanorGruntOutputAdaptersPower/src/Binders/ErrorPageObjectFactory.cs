/*
 * Builds an ErrorPageObject placed where the failing shape sat, carrying a notification chosen
 * from the exception. A LoadTagException whose data holds a saved version yields a newer-version
 * notification. Any other LoadTagException yields its own message, and every other exception
 * yields a generic error. Shape bounds are read defensively, falling back to a fixed rectangle
 * when reading them throws.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exceptions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Data.Localization;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public class ErrorPageObjectFactory : IErrorPageObjectFactory
    {
        private IPageObjectNotification ErrorMessage(Exception exception)
        {
            // Only LoadTagException carries the version data and message used here; any other
            // type, or a null exception, gets the generic text.
            var ex = exception as LoadTagException;
            if (ex != null)
            {
                var savedVersion = VersionFromExceptionData(ex, "Version");
                if (savedVersion != null)
                {
                    // A missing current version becomes new Version(), which is 0.0, so the
                    // notification can still be built.
                    var currentVersion = VersionFromExceptionData(ex, "CurrentVersion") ?? new Version();
                    return new SavedWithNewerVersionPageObjectNotification(savedVersion.ToAppVersion(), currentVersion.ToAppVersion());
                }

                return new SimplePageObjectNotification(ex.Message, NotificationSeverity.Error);
            }

            return new SimplePageObjectNotification("Unknown error", NotificationSeverity.Error);
        }

        private Rectangle SafeBounds(IShape shape)
        {
            try
            {
                return new Rectangle(shape.Left, shape.Top, shape.Width, shape.Height);
            }
            catch
            {
                // Any failure while reading the shape's geometry yields a 100 by 100 box at (10,
                // 10), so the error object can still be placed.
                return new Rectangle(10, 10, 100, 100);
            }
        }

        private static Version VersionFromExceptionData(LoadTagException ex, string key)
        {
            // Exception.Data returns null for a missing key, which callers treat as "no version";
            // a value of another type makes the cast throw.
            return (Version)ex.Data[key];
        }

        #region IErrorPageObjectFactory Members

        public ErrorPageObject CreateErrorPageObject(
            PageObjectKey pageObjectKey,
            IShape shape,
            Exception exception,
            LocalizationInfo localizationInfo)
        {
            var errorMessage = ErrorMessage(exception);
            var positionDefinition = CustomPositionDefinition.Create(SafeBounds(shape));
            return ErrorPageObject.Create(pageObjectKey, positionDefinition, errorMessage, localizationInfo);
        }

        #endregion IErrorPageObjectFactory Members
    }
}
