using System.Threading;
using Dratanor.Logging;
using Dratanor.Oak.Core.StateMachine.Models;
using Grunt.PublicApi.Client;
using Grunt.Api.Models.Authentication;

namespace Dratanor.Oak.Core;

/// <summary>
/// Mutable holder that lets the application supply the currently-signed-in user's identity (email + license fingerprint) to the WebLog
/// after construction. Set once at startup from the AppState; the WebLog reads it on each Write call so subsequent sign-ins
/// take effect without recreating infrastructure.
/// </summary>
public sealed class LogAuthenticationState
{
    /// <summary>
    /// Null until SetSource is called; Capture then returns null.
    /// </summary>
    private Func<ApplicationState?>? _source;

    public void SetSource(Func<ApplicationState?> source)
    {
        // Volatile write so a source set on one thread is seen by Write calls on logging threads.
        Volatile.Write(ref _source, source ?? throw new ArgumentNullException(nameof(source)));
    }

    /// <summary>
    /// Returns null unless both email and fingerprint are non-blank; any exception from the source
    /// is swallowed to null.
    /// </summary>
    public FingerprintAuthentication? Capture()
    {
        try
        {
            var state = Volatile.Read(ref _source)?.Invoke();
            var email = state?.GetEmailAddress();
            var fingerprint = state?.GetFingerprint();
            return string.IsNullOrWhiteSpace(email) || string.IsNullOrWhiteSpace(fingerprint)
                ? null
                : new FingerprintAuthentication(email, fingerprint);
        }
        catch
        {
            return null;
        }
    }
}
