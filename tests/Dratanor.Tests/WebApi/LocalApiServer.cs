using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Dratanor.Tests.WebApi;

/// <summary>
/// A small HTTP server on 127.0.0.1 that stands in for the web API in a test: it answers each
/// request with the status and body the test sets, and keeps what it was sent.
/// </summary>
public sealed class LocalApiServer : IDisposable
{
    private readonly HttpListener _listener = new();

    public LocalApiServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        BaseUrl = $"http://127.0.0.1:{port}/api";
        _listener.Prefixes.Add(BaseUrl + "/");
        _listener.Start();
        _ = Serve();
    }

    public string BaseUrl { get; }

    public HttpStatusCode Status { get; set; } = HttpStatusCode.OK;

    public string Body { get; set; } = "";

    /// <summary>The body answered to a request for one of these paths, in place of <see cref="Body"/>.</summary>
    public Dictionary<string, string> Bodies { get; } = new();

    public List<(string Method, string PathAndQuery, string Body, System.Collections.Specialized.NameValueCollection Headers)> Requests { get; } = new();

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception ex) when (ex is HttpListenerException or ObjectDisposedException)
            {
                return;
            }

            using var reader = new StreamReader(context.Request.InputStream);
            Requests.Add((context.Request.HttpMethod, context.Request.Url!.PathAndQuery, await reader.ReadToEndAsync(), context.Request.Headers));

            var bytes = Encoding.UTF8.GetBytes(Bodies.GetValueOrDefault(context.Request.Url!.AbsolutePath, Body));
            context.Response.StatusCode = (int)Status;
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    public void Dispose() => _listener.Close();
}
