/*
 * Implements IOsProcess by forwarding every member to the wrapped Process. Dispose disposes that
 * Process, so the shim owns it and it must not be used after the shim is disposed.
 */
using System.Diagnostics;

namespace Dratanor.Library.Diagnostics;

public sealed class ProcessShim(Process process) : IOsProcess
{
    private readonly Process _process = process;
    public bool HasExited => _process.HasExited;
    public int Id => _process.Id;

    public bool CloseMainWindow()
    {
        return _process.CloseMainWindow();
    }

    public void Dispose()
    {
        _process.Dispose();
    }

    public void Kill()
    {
        _process.Kill();
    }

    public void Refresh()
    {
        _process.Refresh();
    }
}
