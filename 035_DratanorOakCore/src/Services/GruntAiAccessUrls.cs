namespace Dratanor.Oak.Core.Services;

using Dratanor.Oak.Core.Configuration;

/// <summary>
/// Central definition of the canonical redirect URLs for the Grunt AI offering. Production
/// always routes through the canonical redirect hops. Non-production environments link
/// straight to the web portal so devs can click through actual pages without needing to go
/// through the production redirect router.
/// </summary>
public static class GruntAiAccessUrls {
    /// <summary>Redirect URL for learning more about Grunt AI.</summary>
    public const string LearnMoreRedirect = "https://vendor.example/redirect/grunt-ai-learn-more";

    /// <summary>Redirect URL that subscribes the current organization to Grunt AI.</summary>
    public const string SubscribeRedirect = "https://vendor.example/redirect/grunt-ai-subscribe";

    /// <summary>Redirect URL that opens seat management for the current organization.</summary>
    public const string ManageSeatsRedirect = "https://vendor.example/redirect/grunt-ai-manage-seats";

    /// <summary>
    /// Decorates <paramref name="url"/> with <c>?organizationId=&lt;guid&gt;</c> so the destination
    /// page can pre-select the user's organization. When <paramref name="organizationId"/> is null
    /// or <see cref="Guid.Empty"/>, returns the url unchanged.
    /// </summary>
    public static string ForOrganization(string url, Guid? organizationId) {
        // Appends with '?' unconditionally, so a url that already has a query string would end up
        // with two; the redirect constants have none.
        if (organizationId is not { } id || id == Guid.Empty)
            return url;
        // The D format gives the hyphenated lowercase form, e.g.
        // ?organizationId=3f2504e0-4f89-11d3-9a0c-0305e82c3301.
        return $"{url}?organizationId={id:D}";
    }

    /// <summary>
    /// Returns the URL for the AI subscribe action given the target <paramref name="endpoints"/>.
    /// In production this routes through the canonical redirect (decorated with the org id so
    /// the destination page pre-selects). In non-production environments it opens the
    /// corresponding web portal's <c>organizations/{orgId}/ai</c> page directly so devs can click
    /// through actual pages.
    /// </summary>
    public static string Subscribe(WebEndpoints endpoints, Guid? organizationId) {
        // Equality against WebEndpoints.Production decides the route; any other endpoints value,
        // including a custom one, goes to the portal path.
        if (endpoints == WebEndpoints.Production)
            return ForOrganization(SubscribeRedirect, organizationId);
        return PortalOrganizationAi(endpoints, organizationId, manageSeats: false);
    }

    /// <summary>
    /// Returns the URL for the AI manage-seats action, decorated by environment the same way as
    /// <see cref="Subscribe"/>.
    /// </summary>
    public static string ManageSeats(WebEndpoints endpoints, Guid? organizationId) {
        if (endpoints == WebEndpoints.Production)
            return ForOrganization(ManageSeatsRedirect, organizationId);
        return PortalOrganizationAi(endpoints, organizationId, manageSeats: true);
    }

    /// <returns>
    /// When <paramref name="organizationId"/> is null/empty, returns just the portal root
    /// (<c>endpoints.ClientPortal</c>). Otherwise returns <c>{portalRoot}/organizations/{orgId}/ai</c> or
    /// <c>{portalRoot}/organizations/{orgId}/ai/seats</c> for the AI landing or seat-add page.
    /// </returns>
    static string PortalOrganizationAi(WebEndpoints endpoints, Guid? organizationId, bool manageSeats) {
        // With no usable organization id the user lands on the portal root, since no organization
        // page can be addressed.
        if (organizationId is not { } id || id == Guid.Empty)
            return endpoints.ClientPortal;
        var suffix = manageSeats ? "/seats" : "";
        // No separator handling, so ClientPortal must not end with '/' or the path gets a double
        // slash, e.g. {root}/organizations/{id}/ai/seats.
        return $"{endpoints.ClientPortal}/organizations/{id:D}/ai{suffix}";
    }
}
