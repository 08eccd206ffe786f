using System.Reactive.Subjects;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    /// <summary>
    /// Tells each change of the Windows clipboard once connected; disposing the connection stops
    /// listening.
    /// </summary>
    public interface IClipboardHookObservable : IConnectableObservable<ClipboardEvent>
    {
    }
}
