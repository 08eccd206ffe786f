/*
 * Starts a progress recording and returns it; the recording is disposable.
 */
namespace Dratanor.Oak.Core.Behavior
{
    public interface IProgressRecorder
    {
        IProgressRecording Record();
    }
}
