/*
 * Wraps web API calls for remote logo resources: searching by term, fetching one resource as an
 * image item, and reporting a scoring data point. Each call first reads the user's email and
 * machine fingerprint from application state and sends them with the release version. Failures are
 * logged and rethrown as the locator's own exceptions, except some response errors: a 424 on
 * search is rethrown without logging, a 404 on fetch returns null, and any response error on
 * scoring is swallowed.
 */
using System.Collections.Immutable;
using System.IO;
using Dratanor.Logging;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;
using Dratanor.WebApi.Models.RemoteResources;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.RemoteResources.V1;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Search hit pairing the service's friendly name with an identifier that Find builds through
/// RemoteResourceIdentifier.CreateRemote.
/// </summary>
public record RemoteResourceMetaData(string name, RemoteResourceIdentifier identifier)
{
    public string name { get; init; } = name;

    public RemoteResourceIdentifier identifier { get; init; } = identifier;
}

/// <summary>
/// Fetched resource pairing the friendly name with the resource item that Get builds from the
/// response.
/// </summary>
public record RemoteResource(string name, IResourceItem item)
{
    public string name { get; init; } = name;

    public IResourceItem item { get; init; } = item;
}

public sealed class RemoteResourceLocator(
    IWebApiClient webApiClient,
    IApplicationStateManager applicationStateManager,
    IImageResourceFactory imageResourceFactory,
    ILogger logger) : IRemoteResourceLocator
{
    private readonly IApplicationStateManager _applicationStateManager = applicationStateManager;
    private readonly IImageResourceFactory _imageResourceFactory = imageResourceFactory;
    private readonly ILogger _logger = logger;
    private readonly IWebApiClient _webApiClient = webApiClient;

    /// <summary>
    /// Throws a plain Exception when either value is missing; since each caller calls this inside
    /// its try, that failure is logged and wrapped like any other.
    /// </summary>
    private (string emailAddress, string fingerprint) GetEmailAndFingerprint()
    {
        var email = _applicationStateManager.GetEmailAddress();
        if (email == null)
        {
            throw new Exception("No user email on application state");
        }

        var fingerprint = _applicationStateManager.GetFingerprint();
        if (fingerprint == null)
        {
            throw new Exception("No machine fingerprint on application state");
        }

        return (email, fingerprint);
    }

    /// <summary>
    /// Searches logo resources only, and projects the returned resources in order into metadata.
    /// </summary>
    public async Task<ImmutableArray<RemoteResourceMetaData>> Find(string searchTerm)
    {
        try
        {
            var (emailAddress, fingerprint) = GetEmailAndFingerprint();
            return (await _webApiClient.FindRemoteResources(
                    emailAddress,
                    _applicationStateManager.GetVersion().ToReleaseVersion(),
                    fingerprint,
                    searchTerm,
                    RemoteResourceType.Logo)
                .ConfigureAwait(false)).Resources
                .Select(x =>
                    new RemoteResourceMetaData(x.FriendlyName, RemoteResourceIdentifier.CreateRemote(x.Identifier))).ToImmutableArray();
        }
        catch (ResponseErrorException x) when (x.ResponseStatusCode == 424)
        {
            // A 424 status becomes a FindRemoteResourceException with no inner exception and is
            // not logged.
            throw new FindRemoteResourceException();
        }
        catch (Exception ex)
        {
            _logger.Log(ex);
            throw new FindRemoteResourceException(ex);
        }
    }

    /// <summary>
    /// Returns null when the service answers 404; any other failure, including an unsupported
    /// resource kind thrown inside the try, is logged and rethrown as GetRemoteResourceException.
    /// </summary>
    public async Task<RemoteResource?> Get(RemoteResourceIdentifier identifier)
    {
        try
        {
            var (emailAddress, fingerprint) = GetEmailAndFingerprint();

            var response = await _webApiClient.GetRemoteResource(
                    emailAddress,
                    _applicationStateManager.GetVersion().ToReleaseVersion(),
                    fingerprint,
                    identifier.RawIdentifier)
                .ConfigureAwait(false);

            // Both branches key the item with identifier.ToKey(): vector images are converted to
            // geometry, while media content bytes are wrapped in a memory stream and handed to the
            // image factory.
            switch (response.RemoteResource)
            {
                case VectorImage vectorImage:
                    var geometry = RemoteResourceConverter.Convert(vectorImage);

                    return new RemoteResource(response.FriendlyName,
                        new VectorImageResource(identifier.ToKey(), identifier.RawIdentifier, geometry));
                case MediaContent siteThumbnail:
                    return new RemoteResource(response.FriendlyName,
                        _imageResourceFactory.FromStream(identifier.RawIdentifier, new MemoryStream(siteThumbnail.Bytes), _ => identifier.ToKey()));
            }

            throw new NotSupportedException("Only vector image and media content are supported for now");
        }
        catch (ResponseErrorException x) when (x.ResponseStatusCode == 404)
        {
            return null;
        }
        catch (Exception ex)
        {
            _logger.Log(ex);
            throw new GetRemoteResourceException(ex);
        }
    }

    public async Task Score(string dataPoint, RemoteResourceIdentifier identifier)
    {
        // Local identifiers return before any state is read, so scoring them needs no email or
        // fingerprint.
        if (identifier.IsLocal)
        {
            return;
        }

        try
        {
            var (emailAddress, fingerprint) = GetEmailAndFingerprint();

            // The data point is sent under the fixed key "LogoDataPoint". The returned task is
            // awaited here, so the catch blocks also see failures raised by the call itself.
            await _webApiClient.ScoreRemoteResource(
                emailAddress,
                _applicationStateManager.GetVersion().ToReleaseVersion(),
                fingerprint,
                identifier.RawIdentifier,
                new Dictionary<string, string> {{"LogoDataPoint", dataPoint}}).ConfigureAwait(false);
        }
        catch (ResponseErrorException)
        {
            // Any response error is swallowed, so a rejected score never reaches the caller; other
            // failures are logged and wrapped.
            return;
        }
        catch (Exception ex)
        {
            _logger.Log(ex);
            throw new ScoreRemoteResourceException(ex);
        }
    }
}
