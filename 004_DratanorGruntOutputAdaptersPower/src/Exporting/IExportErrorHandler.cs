/*
 * Runs export actions or mail actions under the matching error handling.
 */
using System;
using Dratanor.Logging;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    public interface IExportErrorHandler
    {
        void HandleExportErrors(Action Action);
        void HandleMailErrors(Action Action);
    }
}
