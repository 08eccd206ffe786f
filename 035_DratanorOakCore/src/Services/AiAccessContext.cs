/*
 * Bundles the organization, subscription, seat and request state used to decide AI access into one
 * immutable record that compares by value.
 */
using System;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Callers may omit the last three parameters, which then default to a null organization id, false
/// and a null declined request.
/// </summary>
public sealed record AiAccessContext(
    string OrganizationName,
    bool OrganizationHasActiveSubscription,
    bool UserHasActiveSeat,
    bool UserIsSeatManager,
    AiAccessAdmin Admin,
    AiAccessPendingRequest PendingRequest,
    Guid? OrganizationId = null,
    bool UserCanManageSubscription = false,
    AiAccessDeclinedRequest DeclinedRequest = null);
