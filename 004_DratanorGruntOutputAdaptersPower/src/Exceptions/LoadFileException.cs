/*
 * Exception carrying the notifications collected while merging a loaded project, plus the project
 * binder it concerns for internal callers.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using System.Text;
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exceptions
{
    public class LoadFileException : Exception
    {
        internal LoadFileException(ProjectBinder projectBinder, ImmutableArray<IProjectMergeNotification> errors)
        {
            ProjectBinder = projectBinder ?? throw new ArgumentNullException(nameof(projectBinder));
            Errors = errors;
        }

        public ImmutableArray<IProjectMergeNotification> Errors { get; }

        /// <summary>
        /// Built on every read: a header with the notification count, then one line per
        /// notification's ToString.
        /// </summary>
        public override string Message
        {

            get
            {
                var sb = new StringBuilder($"Data error(s) [{Errors.Length}]");
                sb.AppendLine();
                foreach (var error in Errors)
                {
                    sb.AppendLine(error.ToString());
                }
                return sb.ToString();
            }
        }
        internal ProjectBinder ProjectBinder { get; }
    }
}
