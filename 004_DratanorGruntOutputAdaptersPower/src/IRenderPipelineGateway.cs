/*
 * Reports whether the gateway is open and opens it, returning an IDisposable.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface IRenderPipelineGateway
    {
        bool IsOpen { get; }
        IDisposable Open();
    }
}
