/*
 * Disposable provider of an observable web asset verification state, with an asynchronous refresh.
 */
namespace Dratanor.Oak.Core.Templates;

public interface IWebAssetsVerificationStateProvider : IDisposable
{
    IObservable<WebAssetsState> State { get; }
    Task RefreshState();
}
