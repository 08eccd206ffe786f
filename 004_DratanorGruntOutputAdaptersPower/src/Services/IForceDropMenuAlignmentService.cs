/*
 * A disposable service with one call that ensures drop-menu alignment.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    public interface IForceDropMenuAlignmentService : IDisposable
    {
        void EnsureDropMenuAlignment();
    }
}
