/*
 * Exposes application configuration: cache size, legacy and public API base addresses, asset link
 * origins, and checks by string key for enabled flags and style preferences.
 */
using System;
using System.Collections.Generic;
using Dratanor.Library;
using Grunt.Configuration.Preferences;

namespace Dratanor.Oak.Core.Configuration;

public interface IConfiguration
{
    int CacheSize { get; }

    string LegacyDratanorApiBaseUrl { get; }
    Uri LegacyGruntApiBaseUri { get; }
    Uri PublicApiBaseUri { get; }
    IReadOnlyList<string> AssetLinkOrigins { get; }
    IReadOnlyList<string> AssetLinkDeliveryOrigins { get; }

    bool IsEnabled(string key);

    /// <summary>
    /// Observable form of IsEnabled for callers that react to a key's value over time.
    /// </summary>
    IObservable<bool> IsEnabledObservable(string key);

    IObservable<T> StylePreferenceObservable<T>(string key)
        where T : IStylePreferenceValue;
}
