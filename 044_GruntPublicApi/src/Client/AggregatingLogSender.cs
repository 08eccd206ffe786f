using Grunt.Api.Models.Authentication;
using Grunt.PublicApi.Contracts.Logs;

namespace Grunt.PublicApi.Client;

/// <summary>
/// Collects log requests and sends them every few seconds; a request written again before it is
/// sent goes once, with the sum of the counts. Disposing sends what is still waiting.
/// </summary>
public sealed class AggregatingLogSender : IDisposable
{
    private static readonly TimeSpan s_interval = TimeSpan.FromSeconds(5);

    private readonly Func<LogRequest, FingerprintAuthentication?, Task> _send;
    private readonly Dictionary<(LogRequest Request, FingerprintAuthentication? Authentication), int> _pending = new();
    private readonly List<(LogRequest Request, FingerprintAuthentication? Authentication)> _order = new();
    private readonly Timer _timer;

    public AggregatingLogSender(Func<LogRequest, FingerprintAuthentication?, Task> send)
    {
        _send = send ?? throw new ArgumentNullException(nameof(send));
        _timer = new Timer(_ => FlushAsync().Wait(), null, s_interval, s_interval);
    }

    public void Write(LogRequest request, FingerprintAuthentication? authentication)
    {
        // The count is left out of the key, so that equal entries meet whatever count they carry.
        var key = (request with { Count = 1 }, authentication);
        lock (_pending)
        {
            if (_pending.TryGetValue(key, out var count))
            {
                _pending[key] = count + request.Count;
            }
            else
            {
                _pending[key] = request.Count;
                _order.Add(key);
            }
        }
    }

    /// <summary>
    /// Sends the waiting requests in the order they were first written. A request that fails to
    /// send is dropped: reporting the failure would write to the log again.
    /// </summary>
    private async Task FlushAsync()
    {
        List<(LogRequest Request, FingerprintAuthentication? Authentication, int Count)> batch;
        lock (_pending)
        {
            batch = _order.Select(x => (x.Request, x.Authentication, _pending[x])).ToList();
            _pending.Clear();
            _order.Clear();
        }

        foreach (var (request, authentication, count) in batch)
        {
            try
            {
                await _send(request with { Count = count }, authentication).ConfigureAwait(false);
            }
            catch
            {
            }
        }
    }

    public void Dispose()
    {
        _timer.Dispose();
        FlushAsync().Wait();
    }
}
