/*
 * Declares two ways to launch OS processes: from full start settings without a result, or by file
 * name returning an IOsProcess.
 */
using System.Diagnostics;

namespace Dratanor.Library.Diagnostics;

public interface IOsProcessManager
{
    void Execute(ProcessStartInfo processStartInfo);

    IOsProcess Start(string fileName);
}
