/*
 * Keeps the latest WebAssets verification state in a subject that replays it to each new
 * subscriber, starting at NoEmail until a refresh runs. RefreshState fetches the web user and maps
 * it to one of three states.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Oak.Core.Services;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Reports and refreshes the signed-in user's WebAssets verification state, driven
/// by <see cref="ICloudClient.GetWebUser"/>.
/// </summary>
public sealed class WebAssetsVerificationStateProvider : IWebAssetsVerificationStateProvider, IDisposable
{
    private readonly ICloudClient _cloudClient;
    private readonly BehaviorSubject<WebAssetsState> _state;

    public WebAssetsVerificationStateProvider(ICloudClient cloudClient)
    {
        _cloudClient = cloudClient;
        _state = new BehaviorSubject<WebAssetsState>(WebAssetsState.NoEmail);
    }

    /// <summary>
    /// AsObservable hides the subject, so subscribers cannot push states themselves.
    /// </summary>
    public IObservable<WebAssetsState> State => _state.AsObservable();

    public async Task RefreshState()
    {
        var user = await _cloudClient.GetWebUser();
        // A missing web user id is checked before the verified flag, so it reports NoEmail
        // whatever that flag says.
        if (user.WebUserId is null)
        {
            _state.OnNext(WebAssetsState.NoEmail);
            return;
        }

        if (!user.EmailVerified)
        {
            _state.OnNext(WebAssetsState.EmailNotVerified);
            return;
        }

        _state.OnNext(WebAssetsState.EmailVerified);
    }

    public void Dispose() => _state.Dispose();
}
