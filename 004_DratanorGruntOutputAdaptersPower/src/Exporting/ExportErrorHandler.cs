using System;
using Dratanor.Oak.Core.Exceptions;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    /// <summary>
    /// Turns what goes wrong while exporting or mailing into an error the user is shown, titled by
    /// what failed; errors already meant for the user pass unchanged.
    /// </summary>
    public sealed class ExportErrorHandler : IExportErrorHandler
    {
        private static readonly Guid s_exportErrorId = new Guid("6f0b9c1e-52a4-4d8e-9b7a-2e1f4c3d5a60");
        private static readonly Guid s_mailErrorId = new Guid("c2d7e8a4-1b3f-4a6c-8e9d-7f5a3b2c1d40");

        public void HandleExportErrors(Action Action) => Handle(Action, s_exportErrorId, "Failed to export");

        public void HandleMailErrors(Action Action) => Handle(Action, s_mailErrorId, "Failed to send by mail");

        private static void Handle(Action action, Guid errorId, string title)
        {
            try
            {
                action();
            }
            catch (Exception exception) when (!(exception is UserViewableException))
            {
                throw new UserViewableException(errorId, exception.Message, title, true, exception);
            }
        }
    }
}
